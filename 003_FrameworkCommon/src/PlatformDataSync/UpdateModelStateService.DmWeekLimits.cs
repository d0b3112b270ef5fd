/*
 * Writes downloaded DmWeekLmt3 rows into the local database as an upsert keyed by RecordID. For
 * each incoming model, one connection runs a select on RecordID. If a row is found, its columns
 * are updated; otherwise a new row is inserted. Each model whose statement affected at least one
 * row is added to the returned list of UploadResult entries. Any exception is logged and rethrown,
 * so the caller gets either the full result list or an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Query;

namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {
        #region 更新数据到本地

        /// <summary>
        /// Logger category shared by the upload and download sync methods of this partial class.
        /// </summary>
        protected Logger logger = LogManager.GetLogger("上传下载");
        /// <summary>
        /// Static, so one thread-safe dictionary is shared by every instance of the service across
        /// threads.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> conOrderDic = new ConcurrentDictionary<string, DateTime>();



        /// <summary>
        /// 更新周限行号3
        /// </summary>
        /// <param name="listmodel"></param>
        /// <returns></returns>
        public List<UploadResult> UpdateDmWeekLmt3(List<DmWeekLmt3> listmodel)
        {
            // Filled only with models whose update or insert reported affected rows; models with
            // no effect are silently left out.
            List<UploadResult> listResult = new List<UploadResult>();
            try
            {
                // A single operator serves the existence check, update and insert for every model.
                // It is disposed once the loop ends or an exception leaves the block.
                using (DbOperator actOperator = ConnectionManager.CreateReadConnection())
                {
                    // An empty list runs no SQL and returns an empty result. A null list throws on
                    // enumeration and is logged and rethrown like any other failure.
                    foreach (DmWeekLmt3 model in listmodel)
                    {
                        // Only the existence of a matching row matters; the ID value read back is
                        // never used.
                        string strSql = @"select ID from DmWeekLmt3 where RecordID=@RecordID ";
                        // The operator is reused on every pass, so parameters from the previous
                        // model's write must be cleared before binding RecordID.
                        actOperator.ClearParameters();
                        actOperator.AddParameter("RecordID", model.RecordID);
                        using (DbDataReader reader = actOperator.ExecuteReader(strSql))
                        {
                            // If several rows share the RecordID, Read still succeeds once, and
                            // the update below changes all of them.
                            if (reader.Read())
                            {
                                // The reader is closed before issuing another command, because
                                // many ADO.NET providers refuse a second command while a reader is
                                // open on the same connection.
                                reader.Close();
                                // string.Format has no placeholders here and just returns the
                                // literal. The statement overwrites ChildID, DeviceID, all 40
                                // LmtIndex columns, WeekType, HaveUpdate, DataStatus and
                                // LastUpdateTime for the matching record.
                                strSql = string.Format(@"update DmWeekLmt3 set ChildID=@ChildID,DeviceID=@DeviceID,LmtIndex1=@LmtIndex1,LmtIndex2=@LmtIndex2,LmtIndex3=@LmtIndex3,LmtIndex4=@LmtIndex4,
LmtIndex5=@LmtIndex5,LmtIndex6=@LmtIndex6,LmtIndex7=@LmtIndex7,LmtIndex8=@LmtIndex8,LmtIndex9=@LmtIndex9,LmtIndex10=@LmtIndex10,LmtIndex11=@LmtIndex11,LmtIndex12=@LmtIndex12,LmtIndex13=@LmtIndex13,LmtIndex14=@LmtIndex14,LmtIndex15=@LmtIndex15,LmtIndex16=@LmtIndex16,
LmtIndex17=@LmtIndex17,LmtIndex18=@LmtIndex18,LmtIndex19=@LmtIndex19,LmtIndex20=@LmtIndex20,LmtIndex21=@LmtIndex21,LmtIndex22=@LmtIndex22,LmtIndex23=@LmtIndex23,LmtIndex24=@LmtIndex24,LmtIndex25=@LmtIndex25,LmtIndex26=@LmtIndex26,LmtIndex27=@LmtIndex27,LmtIndex28=@LmtIndex28,LmtIndex29=@LmtIndex29,
LmtIndex30=@LmtIndex30,LmtIndex31=@LmtIndex31,LmtIndex32=@LmtIndex32,LmtIndex33=@LmtIndex33,LmtIndex34=@LmtIndex34,LmtIndex35=@LmtIndex35,LmtIndex36=@LmtIndex36,LmtIndex37=@LmtIndex37,LmtIndex38=@LmtIndex38,LmtIndex39=@LmtIndex39,LmtIndex40=@LmtIndex40,
WeekType=@WeekType,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,LastUpdateTime=@LastUpdateTime  
                                                where RecordId=@RecordId ");
                                // Cleared again so that only the update's own parameter set is
                                // bound; the select's RecordID binding is dropped and re-added
                                // below.
                                actOperator.ClearParameters(); 
                                actOperator.AddParameter("ChildID", model.ChildID);
                                actOperator.AddParameter("DeviceID", model.DeviceID);
                                actOperator.AddParameter("LmtIndex1", model.LmtIndex1);
                                actOperator.AddParameter("LmtIndex2", model.LmtIndex2);
                                actOperator.AddParameter("LmtIndex3", model.LmtIndex3);
                                actOperator.AddParameter("LmtIndex4", model.LmtIndex4);
                                actOperator.AddParameter("LmtIndex5", model.LmtIndex5);
                                actOperator.AddParameter("LmtIndex6", model.LmtIndex6);
                                actOperator.AddParameter("LmtIndex7", model.LmtIndex7);
                                actOperator.AddParameter("LmtIndex8", model.LmtIndex8);
                                actOperator.AddParameter("LmtIndex9", model.LmtIndex9);
                                actOperator.AddParameter("LmtIndex10", model.LmtIndex10);
                                actOperator.AddParameter("LmtIndex11", model.LmtIndex11);
                                actOperator.AddParameter("LmtIndex12", model.LmtIndex12);
                                actOperator.AddParameter("LmtIndex13", model.LmtIndex13);
                                actOperator.AddParameter("LmtIndex14", model.LmtIndex14);
                                actOperator.AddParameter("LmtIndex15", model.LmtIndex15);
                                actOperator.AddParameter("LmtIndex16", model.LmtIndex16);
                                actOperator.AddParameter("LmtIndex17", model.LmtIndex17);
                                actOperator.AddParameter("LmtIndex18", model.LmtIndex18);
                                actOperator.AddParameter("LmtIndex19", model.LmtIndex19);
                                actOperator.AddParameter("LmtIndex20", model.LmtIndex20);
                                actOperator.AddParameter("LmtIndex21", model.LmtIndex21);
                                actOperator.AddParameter("LmtIndex22", model.LmtIndex22);
                                actOperator.AddParameter("LmtIndex23", model.LmtIndex23);
                                actOperator.AddParameter("LmtIndex24", model.LmtIndex24);
                                actOperator.AddParameter("LmtIndex25", model.LmtIndex25);
                                actOperator.AddParameter("LmtIndex26", model.LmtIndex26);
                                actOperator.AddParameter("LmtIndex27", model.LmtIndex27);
                                actOperator.AddParameter("LmtIndex28", model.LmtIndex28);
                                actOperator.AddParameter("LmtIndex29", model.LmtIndex29);
                                actOperator.AddParameter("LmtIndex30", model.LmtIndex30);
                                actOperator.AddParameter("LmtIndex31", model.LmtIndex31);
                                actOperator.AddParameter("LmtIndex32", model.LmtIndex32);
                                actOperator.AddParameter("LmtIndex33", model.LmtIndex33);
                                actOperator.AddParameter("LmtIndex34", model.LmtIndex34);
                                actOperator.AddParameter("LmtIndex35", model.LmtIndex35);
                                actOperator.AddParameter("LmtIndex36", model.LmtIndex36);
                                actOperator.AddParameter("LmtIndex37", model.LmtIndex37);
                                actOperator.AddParameter("LmtIndex38", model.LmtIndex38);
                                actOperator.AddParameter("LmtIndex39", model.LmtIndex39);
                                actOperator.AddParameter("LmtIndex40", model.LmtIndex40);
                                actOperator.AddParameter("WeekType", model.WeekType);
                                actOperator.AddParameter("RecordID", model.RecordID);
                                // The timestamp is this machine's local time at write, not a value
                                // carried in the model.
                                actOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                actOperator.AddParameter("HaveUpdate", model.HaveUpdate);
                                actOperator.AddParameter("DataStatus", model.DataStatus);
                                // A positive affected-row count marks success. The result echoes
                                // the model's RecordID and ID, not any value read from the table.
                                // For example, 3 models with 2 updated and 1 inserted give 3
                                // results.
                                if (actOperator.ExecuteNonQuery(strSql) > 0)
                                {
                                    listResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                            else
                            {
                                // Same reason as in the update branch: the reader must be closed
                                // before the insert runs on this connection.
                                reader.Close();
                                // The insert writes RecordID explicitly along with the same
                                // columns as the update; the ID column is not in the column list.
                                strSql = string.Format(@"insert into DmWeekLmt3(ChildID,DeviceID,LmtIndex1,LmtIndex2,LmtIndex3,LmtIndex4,LmtIndex5,LmtIndex6,LmtIndex7,LmtIndex8,LmtIndex9,LmtIndex10,LmtIndex11,LmtIndex12,LmtIndex13,LmtIndex14,LmtIndex15,LmtIndex16,LmtIndex17,LmtIndex18,LmtIndex19,
LmtIndex20,LmtIndex21,LmtIndex22,LmtIndex23,LmtIndex24,LmtIndex25,LmtIndex26,LmtIndex27,LmtIndex28,LmtIndex29,LmtIndex30,LmtIndex31,LmtIndex32,LmtIndex33,LmtIndex34,LmtIndex35,LmtIndex36,LmtIndex37,LmtIndex38,LmtIndex39,LmtIndex40,WeekType,RecordID,LastUpdateTime,HaveUpdate,DataStatus)
                                                                values(@ChildID,@DeviceID,@LmtIndex1,@LmtIndex2,@LmtIndex3,@LmtIndex4,@LmtIndex5,@LmtIndex6,@LmtIndex7,@LmtIndex8,@LmtIndex9,@LmtIndex10,@LmtIndex11,@LmtIndex12,@LmtIndex13,@LmtIndex14,@LmtIndex15,@LmtIndex16,@LmtIndex17,@LmtIndex18,@LmtIndex19,
@LmtIndex20,@LmtIndex21,@LmtIndex22,@LmtIndex23,@LmtIndex24,@LmtIndex25,@LmtIndex26,@LmtIndex27,@LmtIndex28,@LmtIndex29,@LmtIndex30,@LmtIndex31,@LmtIndex32,@LmtIndex33,@LmtIndex34,@LmtIndex35,@LmtIndex36,@LmtIndex37,@LmtIndex38,@LmtIndex39,@LmtIndex40,@WeekType,@RecordID,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                // Clears the select's binding so that the insert gets exactly its
                                // own set of parameters.
                                actOperator.ClearParameters(); 
                                actOperator.AddParameter("ChildID", model.ChildID);
                                actOperator.AddParameter("DeviceID", model.DeviceID);
                                actOperator.AddParameter("LmtIndex1", model.LmtIndex1);
                                actOperator.AddParameter("LmtIndex2", model.LmtIndex2);
                                actOperator.AddParameter("LmtIndex3", model.LmtIndex3);
                                actOperator.AddParameter("LmtIndex4", model.LmtIndex4);
                                actOperator.AddParameter("LmtIndex5", model.LmtIndex5);
                                actOperator.AddParameter("LmtIndex6", model.LmtIndex6);
                                actOperator.AddParameter("LmtIndex7", model.LmtIndex7);
                                actOperator.AddParameter("LmtIndex8", model.LmtIndex8);
                                actOperator.AddParameter("LmtIndex9", model.LmtIndex9);
                                actOperator.AddParameter("LmtIndex10", model.LmtIndex10);
                                actOperator.AddParameter("LmtIndex11", model.LmtIndex11);
                                actOperator.AddParameter("LmtIndex12", model.LmtIndex12);
                                actOperator.AddParameter("LmtIndex13", model.LmtIndex13);
                                actOperator.AddParameter("LmtIndex14", model.LmtIndex14);
                                actOperator.AddParameter("LmtIndex15", model.LmtIndex15);
                                actOperator.AddParameter("LmtIndex16", model.LmtIndex16);
                                actOperator.AddParameter("LmtIndex17", model.LmtIndex17);
                                actOperator.AddParameter("LmtIndex18", model.LmtIndex18);
                                actOperator.AddParameter("LmtIndex19", model.LmtIndex19);
                                actOperator.AddParameter("LmtIndex20", model.LmtIndex20);
                                actOperator.AddParameter("LmtIndex21", model.LmtIndex21);
                                actOperator.AddParameter("LmtIndex22", model.LmtIndex22);
                                actOperator.AddParameter("LmtIndex23", model.LmtIndex23);
                                actOperator.AddParameter("LmtIndex24", model.LmtIndex24);
                                actOperator.AddParameter("LmtIndex25", model.LmtIndex25);
                                actOperator.AddParameter("LmtIndex26", model.LmtIndex26);
                                actOperator.AddParameter("LmtIndex27", model.LmtIndex27);
                                actOperator.AddParameter("LmtIndex28", model.LmtIndex28);
                                actOperator.AddParameter("LmtIndex29", model.LmtIndex29);
                                actOperator.AddParameter("LmtIndex30", model.LmtIndex30);
                                actOperator.AddParameter("LmtIndex31", model.LmtIndex31);
                                actOperator.AddParameter("LmtIndex32", model.LmtIndex32);
                                actOperator.AddParameter("LmtIndex33", model.LmtIndex33);
                                actOperator.AddParameter("LmtIndex34", model.LmtIndex34);
                                actOperator.AddParameter("LmtIndex35", model.LmtIndex35);
                                actOperator.AddParameter("LmtIndex36", model.LmtIndex36);
                                actOperator.AddParameter("LmtIndex37", model.LmtIndex37);
                                actOperator.AddParameter("LmtIndex38", model.LmtIndex38);
                                actOperator.AddParameter("LmtIndex39", model.LmtIndex39);
                                actOperator.AddParameter("LmtIndex40", model.LmtIndex40);
                                actOperator.AddParameter("WeekType", model.WeekType);
                                actOperator.AddParameter("RecordID", model.RecordID);
                                // As in the update branch, the row is stamped with the current
                                // local time.
                                actOperator.AddParameter("LastUpdateTime", DateTime.Now);
                                actOperator.AddParameter("HaveUpdate", model.HaveUpdate);
                                actOperator.AddParameter("DataStatus", model.DataStatus);
                                // Inserted rows count the same way as updated ones: one
                                // UploadResult per model with a positive affected-row count.
                                if (actOperator.ExecuteNonQuery(strSql) > 0)
                                {
                                    listResult.Add(new UploadResult() { RecordID = model.RecordID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Logs at fatal level with the method name and exception message, then rethrows.
                // The partially built result list never reaches the caller.
                logger.Fatal("上传下载信息异常：UpdateDmWeekLmt3()" + err.Message + "\r\n");
                throw err;
            }
            // Reached only when every model was processed without an exception.
            return listResult;
        }

        #endregion
    }
}
