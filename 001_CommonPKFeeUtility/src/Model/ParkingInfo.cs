/*
 * Generic base that holds a list of sub-entries, such as the slot entries of a parking record,
 * starting empty; the setter can replace the list, including with null.
 */
using System.Collections.Generic;
namespace Common.PKFeeUtility.Model
{
    /// <summary>
    /// 停车信息集
    /// </summary>
    public class ParkingInfo<T>
    {
        private List<T> m_SubInfos;
        /// <summary>
        /// 初始化构造方法
        /// </summary>
        public ParkingInfo()
        {
            m_SubInfos = new List<T>();
        }

        /// <summary>
        ///  停车信息集（如停车区域类型段等）
        /// </summary>
        public List<T> SubInfos
        {
            get { return m_SubInfos; }
            set { m_SubInfos = value; }
        }
    }
}
