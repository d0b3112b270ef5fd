namespace Common.Entities
{
    /// <summary>
    /// State of a synced row (column DataStatus).
    /// </summary>
    public enum DataStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0
    }

    /// <summary>
    /// Base class of a car type (ParkCarType.BaseTypeID); the controller interfaces take it for
    /// their voice prompts.
    /// </summary>
    public enum BaseCarType
    {
    }
}
