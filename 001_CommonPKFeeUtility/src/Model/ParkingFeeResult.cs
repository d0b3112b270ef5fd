/*
 * Fee result for a whole stay: the matched rule ID plus one entry per day slice, appended by the
 * calculators; the fee getter sums those entries on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.PKFeeUtility.Model
{
    [Serializable]
    public class ParkingFeeResult : ParkingFeeResultBase
    {
        public ParkingFeeResult() { }
        public ParkingFeeResult(string carTypeName, string ruleID)
            : this(carTypeName, ruleID, new Model.DateTimeRange()) { }

        public ParkingFeeResult(string carTypeName, string ruleID, Model.DateTimeRange calcDateTimeRange)
            : base(carTypeName, calcDateTimeRange)
        {
            RuleID = ruleID;

            // The parameterless constructor leaves this list null, which the fee getter treats as
            // a zero fee.
            m_DayResults = new List<Model.ParkingFeeResultDay>();
        }

        public string RuleID { get; set; }

        private List<Model.ParkingFeeResultDay> m_DayResults;
        public List<Model.ParkingFeeResultDay> DayResults
        {
            get { return m_DayResults; }
            set { m_DayResults = value; }
        }

        public override float CalcFee
        {
            get
            {
                // Example: day fees 5, 8 and 0 give 13; a null or empty list gives 0.
                return m_DayResults == null || m_DayResults.Count <= 0 ? 0f : m_DayResults.Sum(d => d.CalcFee);
            }
        }
    }
}
