/*
 * Holds one area's fee result, inherited from ParkingFeeResultBase, plus a list of time-band
 * results beneath it; being serializable, the list is serialized along with the object.
 */
using System;
using System.Collections.Generic;

namespace Common.PKFeeUtility.Model
{   
    /// <summary>
    /// 駐車場料金エリア結果抽象
    /// </summary>
    [Serializable()]
    public class ParkingFeeResultArea : ParkingFeeResultBase
    {
        #region フィールド
        /// <summary>
        /// 時間帯結果リスト
        /// </summary>
        private List<ParkingFeeResultDuring> m_DuringResults = null;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultArea() : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultArea(string areaName) : this(areaName, new DateTimeRange())
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultArea(string areaName, DateTimeRange calcDateTimeRange) : base(areaName, calcDateTimeRange)
        {
            // Only the named constructors reach this line; the parameterless one leaves the list
            // null, so callers must assign one before adding.
            m_DuringResults = new List<ParkingFeeResultDuring>();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 時間帯結果取得設定
        /// </summary>
        public List<ParkingFeeResultDuring> DuringResults
        {
            get
            {
                // Returns the stored instance itself, so callers add time-band results by changing
                // this list.
                return m_DuringResults;
            }
            set
            {
                // Swaps the whole list reference, accepting null without a check.
                m_DuringResults = value;
            }
        }
        #endregion
    }
}
