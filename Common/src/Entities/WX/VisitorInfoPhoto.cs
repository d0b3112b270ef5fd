using System;

namespace Common.Entities.WX
{
    /// <summary>
    /// Photo of a visitor, downloaded only; no column is read. Table VisitorInfoPhoto.
    /// </summary>
    public class VisitorInfoPhoto
    {
        public int ID { get; set; }
        public int HaveUpdate { get; set; }
        public DateTime LastUpdateTime { get; set; }
        public DataStatus DataStatus { get; set; }
    }
}
