namespace Framework.Common.Model
{
    /// <summary>
    /// Body of a platform request that names the site by its proxy number.
    /// </summary>
    public class PlatformGetData
    {
        public string proxyNo { get; set; }
    }

    /// <summary>
    /// Answer of the platform: subCode "1000" is success, datas carries the rows as JSON.
    /// </summary>
    public class PlatformResultModel
    {
        public string subCode { get; set; }
        public string subMsg { get; set; }
        public object datas { get; set; }
    }
}
