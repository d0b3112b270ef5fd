namespace Framework.Utils.Extend
{
    /// <summary>
    /// Keeps the namespace that callers import; nothing in it is called.
    /// </summary>
    public static class ExtendNamespace
    {
    }
}
