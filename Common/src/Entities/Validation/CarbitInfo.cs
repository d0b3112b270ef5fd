namespace Common.Entities.Validation
{
    /// <summary>
    /// Parking bay state that a camera driver reports with a bay alarm.
    /// </summary>
    public class CarbitInfo
    {
    }
}
