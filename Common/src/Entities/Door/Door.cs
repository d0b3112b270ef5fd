namespace Common.Entities.Door
{
    /// <summary>
    /// Door-access types that belong to a pass.
    /// </summary>
    public class Door
    {
        /// <summary>
        /// Card credential presented at a door.
        /// </summary>
        public class CreitCard
        {
        }
    }
}
