namespace Framework.Utils.Extensions
{
    /// <summary>
    /// Keeps the namespace that callers import. The extension methods themselves (IsEmpty, ToInt …)
    /// are one global class in the Common project, so that every caller reaches them whatever it imports.
    /// </summary>
    public static class ExtensionsNamespace
    {
    }
}
