namespace Common.Entities.Query
{
    /// <summary>
    /// Plate recognition result that a camera driver reports when a car triggers it.
    /// </summary>
    public class PlateResult
    {
    }
}
