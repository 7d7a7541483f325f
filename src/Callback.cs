/// <summary>
/// Void delegate types taking zero to four typed arguments, all sharing the name Callback.
/// </summary>
public delegate void Callback();

public delegate void Callback<T>(T arg1);

public delegate void Callback<T, U>(T arg1, U arg2);

public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public delegate void Callback<T, U, V, Z>(T arg1, U arg2, V arg3, Z arg4);
