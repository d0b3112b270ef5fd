namespace Common.Entities.BaseData
{
    /// <summary>
    /// One row written by a platform upsert: the business key and the ID the record carried.
    /// </summary>
    public class UploadResult
    {
        public string RecordID { get; set; }
        public int ID { get; set; }
    }
}
