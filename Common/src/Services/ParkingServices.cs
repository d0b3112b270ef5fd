/*
 * Reads car parks from BaseParkinfo and writes two kinds of change to them. UpdateCarBit
 * recomputes the total bay count from the live areas, and Update overwrites the editable settings.
 * Both set HaveUpdate=1 and LastUpdateTime to mark the row for upload. Only Update catches
 * exceptions; UpdateCarBit lets them reach the caller. Both write SQL directly instead of going
 * through ServiceSql, so they do not filter on DataStatus the way ServiceSql.Update does.
 */
using System;
using System.Collections.Generic;
using Common.Core;
using Common.DataAccess;
using Common.Entities;

namespace Common.Services
{
    /// <summary>
    /// 车场服务
    /// </summary>
    public static class ParkingServices
    {
        /// <summary>
        /// Used only by Update.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("车场服务");

        /// <summary>
        /// 全部车场
        /// </summary>
        public static List<BaseParkinfo> QueryAllParking()
        {
            // Only car parks with DataStatus<2.
            return ServiceSql.List<BaseParkinfo>("select * from BaseParkinfo where DataStatus<2");
        }

        /// <summary>
        /// 区域改动后重算车场总车位：顶级区域（没有上级）车位数之和，下级区域的车位已含在上级之内
        /// </summary>
        public static void UpdateCarBit(string pkid)
        {
            using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
            {
                dbOperator.AddParameter("PKID", pkid);
                // The time comes from the application clock, not the database's now().
                dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                // Only live areas whose MasterID is null or empty are summed. With A=100 (no
                // master), B=40 (master A) and C=60 (no master), CarBitNum becomes 160.
                // ifnull(...,0) writes 0 instead of NULL when no area qualifies.
                dbOperator.ExecuteNonQuery("update BaseParkinfo set CarBitNum=(select ifnull(sum(CarbitNum),0) from ParkArea where PKID=@PKID and DataStatus<2 and ifnull(MasterID,'')=''),"
                    + "HaveUpdate=1,LastUpdateTime=@LastUpdateTime where PKID=@PKID");
            }
        }

        /// <summary>
        /// 修改车场设置（名称、编号、车位数、联系人、电话、地址、备注、图片路径、数据与图片保存天数、平台地址）
        /// </summary>
        public static bool Update(BaseParkinfo model)
        {
            try
            {
                using (DbOperator dbOperator = ConnectionManager.CreateReadConnection())
                {
                    // Every placeholder in the statement below needs its parameter on this
                    // connection before the statement runs.
                    dbOperator.AddParameter("PKID", model.PKID);
                    dbOperator.AddParameter("PKNo", model.PKNo);
                    dbOperator.AddParameter("PKName", model.PKName);
                    dbOperator.AddParameter("CarBitNum", model.CarBitNum);
                    dbOperator.AddParameter("CarBitNumLeft", model.CarBitNumLeft);
                    dbOperator.AddParameter("LinkMan", model.LinkMan);
                    dbOperator.AddParameter("Mobile", model.Mobile);
                    dbOperator.AddParameter("Address", model.Address);
                    dbOperator.AddParameter("Remark", model.Remark);
                    dbOperator.AddParameter("ImagePath", model.ImagePath);
                    dbOperator.AddParameter("DataSaveDays", model.DataSaveDays);
                    dbOperator.AddParameter("PictureSaveDays", model.PictureSaveDays);
                    dbOperator.AddParameter("PlatformIP", model.PlatformIP);
                    dbOperator.AddParameter("PlatformPort", model.PlatformPort);
                    dbOperator.AddParameter("PlatformMqttIP", model.PlatformMqttIP);
                    dbOperator.AddParameter("PlatformMqttPort", model.PlatformMqttPort);
                    dbOperator.AddParameter("LastUpdateTime", DateTime.Now);
                    // True when the PKID exists. There is no DataStatus condition, so a car park
                    // with DataStatus=2 is updated too.
                    return dbOperator.ExecuteNonQuery("update BaseParkinfo set PKNo=@PKNo,PKName=@PKName,CarBitNum=@CarBitNum,CarBitNumLeft=@CarBitNumLeft,LinkMan=@LinkMan,Mobile=@Mobile,Address=@Address,Remark=@Remark,"
                        + "ImagePath=@ImagePath,DataSaveDays=@DataSaveDays,PictureSaveDays=@PictureSaveDays,PlatformIP=@PlatformIP,PlatformPort=@PlatformPort,"
                        + "PlatformMqttIP=@PlatformMqttIP,PlatformMqttPort=@PlatformMqttPort,HaveUpdate=1,LastUpdateTime=@LastUpdateTime where PKID=@PKID") > 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including connection errors, is logged and reported as false.
                logger.Error("修改车场失败", ex);
                return false;
            }
        }
    }
}
