/// <summary>
/// Named message ids; each value is the id of its text in the message table.
/// </summary>
public enum MessageId
{
    ConnectionError = 1,
    BuyAvatarWithGem = 2,
    BuyAvatarWithMetal = 4,
    NotEnoughResource = 5
}
