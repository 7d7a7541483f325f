namespace SmartLib
{
    /// <summary>
    /// The callbacks of the HTTP request manager; the number of type arguments picks the delegate.
    /// </summary>
    public delegate void Callback();

    public delegate void Callback<T, U>(T arg1, U arg2);
}
