/// <summary>
/// An int kept in a wrapper (it does not hide the value). It converts to and from int both ways;
/// its operators take two SafeInts, so a mix with an int (or a short) converts the int and picks
/// them without ambiguity.
/// </summary>
[System.Serializable]
public struct SafeInt
{
    public int Value { get; set; }

    public SafeInt(int value)
    {
        Value = value;
    }

    public int Get()
    {
        return Value;
    }

    public static implicit operator SafeInt(int value) { return new SafeInt(value); }
    public static implicit operator int(SafeInt value) { return value.Value; }

    public static SafeInt operator +(SafeInt a, SafeInt b) { return a.Value + b.Value; }
    public static SafeInt operator -(SafeInt a, SafeInt b) { return a.Value - b.Value; }

    public static bool operator ==(SafeInt a, SafeInt b) { return a.Value == b.Value; }
    public static bool operator !=(SafeInt a, SafeInt b) { return a.Value != b.Value; }
    public static bool operator <(SafeInt a, SafeInt b) { return a.Value < b.Value; }
    public static bool operator >(SafeInt a, SafeInt b) { return a.Value > b.Value; }
    public static bool operator <=(SafeInt a, SafeInt b) { return a.Value <= b.Value; }
    public static bool operator >=(SafeInt a, SafeInt b) { return a.Value >= b.Value; }

    public override bool Equals(object obj)
    {
        return obj is SafeInt other && other.Value == Value;
    }

    public override int GetHashCode()
    {
        return Value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
