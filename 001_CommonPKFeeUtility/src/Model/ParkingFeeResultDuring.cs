using System;

namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 駐車場料金時間帯結果抽象
    /// </summary>
    [Serializable()]
    public class ParkingFeeResultDuring : ParkingFeeResultBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultDuring() : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultDuring(string duringName) : this(duringName, new DateTimeRange())
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultDuring(string duringName, DateTimeRange calcDateTimeRange) : base(duringName, calcDateTimeRange)
        { }
    }
}
