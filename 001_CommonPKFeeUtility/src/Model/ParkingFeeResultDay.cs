/*
 * Holds one day's fee result, inherited from ParkingFeeResultBase, plus a list of area results,
 * each carrying its own time-band list, forming a day, area, time-band tree. The name-only and
 * range-only constructors both pass through the two-argument one, filling in the missing value.
 */
using System;
using System.Collections.Generic;

namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 駐車場料金曜日結果抽象
    /// </summary>
    [Serializable()]   
    public class ParkingFeeResultDay : ParkingFeeResultBase
    {
        #region フィールド
        /// <summary>
        /// エリア結果リスト
        /// </summary>
        private List<ParkingFeeResultArea> m_AreaResults = null;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultDay() : base()
        {
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultDay(string dayName) : this(dayName, new DateTimeRange())
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultDay(DateTimeRange calcDateTimeRange) : this(string.Empty, calcDateTimeRange)
        { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ParkingFeeResultDay(string dayName, DateTimeRange calcDateTimeRange) : base(dayName, calcDateTimeRange)
        {
            // Created only on the named or ranged path; after the parameterless constructor
            // AreaResults stays null until set.
            m_AreaResults = new List<ParkingFeeResultArea>();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// エリア結果取得設定
        /// </summary>
        public List<ParkingFeeResultArea> AreaResults
        {
            get
            {
                // Gives out the live list, so added areas become part of this day's result.
                return m_AreaResults;
            }
            set
            {
                // Swaps the whole list reference, accepting null without a check.
                m_AreaResults = value;
            }
        }
        #endregion
    }
}
