namespace Common.Entities.Face.JLRL
{
    /// <summary>
    /// Request sent to a face terminal: Name is the request, Data its body.
    /// </summary>
    public class JLRequestModel
    {
        public string Name { get; set; }
        public int ChannelNo { get; set; }
        public string Session { get; set; }
        public int TimeStamp { get; set; }
        public object Data { get; set; }
    }

    /// <summary>
    /// Body of a time synchronisation request.
    /// </summary>
    public class JLSyncTime
    {
        public int TimeMode { get; set; }
        public string LocalTime { get; set; }
    }

    /// <summary>
    /// Body of a person delete request.
    /// </summary>
    public class JLDeletePerson
    {
        public string Action { get; set; }
        public int PersonType { get; set; }
        public string Personid { get; set; }
    }

    /// <summary>
    /// Body of a person add request.
    /// </summary>
    public class JLRequestData
    {
        public string Action { get; set; }
        public int PersonType { get; set; }
        public JLPersonInfo PersonInfo { get; set; }
    }

    /// <summary>
    /// Person sent to a face terminal.
    /// </summary>
    public class JLPersonInfo
    {
        public JLPersonExtension PersonExtension { get; set; }
    }

    /// <summary>
    /// Extension data of a person.
    /// </summary>
    public class JLPersonExtension
    {
    }

    /// <summary>
    /// Answer of a face terminal.
    /// </summary>
    public class JLRequestResult
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
