namespace AutoDataGrid.Interfaces
{
    /// <summary>
    /// Serializable tuple of two items.
    /// </summary>
    public interface ISerializableTuple<T1, T2>
    {
        T1 Item1 { get; set; }

        T2 Item2 { get; set; }
    }

    /// <summary>
    /// Serializable tuple of three items.
    /// </summary>
    public interface ISerializableTuple<T1, T2, T3> : ISerializableTuple<T1, T2>
    {
        T3 Item3 { get; set; }
    }

    /// <summary>
    /// Serializable tuple of four items.
    /// </summary>
    public interface ISerializableTuple<T1, T2, T3, T4> : ISerializableTuple<T1, T2, T3>
    {
        T4 Item4 { get; set; }
    }

    /// <summary>
    /// Serializable tuple of five items.
    /// </summary>
    public interface ISerializableTuple<T1, T2, T3, T4, T5> : ISerializableTuple<T1, T2, T3, T4>
    {
        T5 Item5 { get; set; }
    }

    /// <summary>
    /// Serializable tuple of six items.
    /// </summary>
    public interface ISerializableTuple<T1, T2, T3, T4, T5, T6> : ISerializableTuple<T1, T2, T3, T4, T5>
    {
        T6 Item6 { get; set; }
    }

    /// <summary>
    /// Serializable tuple of seven items.
    /// </summary>
    public interface ISerializableTuple<T1, T2, T3, T4, T5, T6, T7> : ISerializableTuple<T1, T2, T3, T4, T5, T6>
    {
        T7 Item7 { get; set; }
    }
}
