/*
 * Checks Utility.TimeSpanToText. It shows the two largest units, drops the second unit when it is
 * zero, and gives an empty string for zero or negative spans.
 */
using System;
using Xunit;

public class TimeTextTests
{
    [Theory]
    [InlineData(1, 3, 20, 5, "1d 3h")]
    [InlineData(2, 0, 30, 0, "2d")]
    [InlineData(0, 2, 5, 30, "2h 5m")]
    [InlineData(0, 3, 0, 40, "3h")]
    [InlineData(0, 0, 4, 10, "4m 10s")]
    [InlineData(0, 0, 5, 0, "5m")]
    [InlineData(0, 0, 0, 45, "45s")]
    public void ShowsTheTwoLargestUnits(int days, int hours, int minutes, int seconds, string text)
    {
        // For example, 0d 3h 0m 40s gives "3h": the zero minutes are not shown, and the seconds, a
        // third unit, are never reached.
        Assert.Equal(text, Utility.TimeSpanToText(new TimeSpan(days, hours, minutes, seconds)));
    }

    [Fact]
    public void NoTimeGivesAnEmptyText()
    {
        Assert.Equal("", Utility.TimeSpanToText(TimeSpan.Zero));
        Assert.Equal("", Utility.TimeSpanToText(TimeSpan.FromMinutes(-3)));
    }
}
