/*
 * Inserts or updates four kinds of parking configuration records in local tables: car types, car
 * models, fee rules and fee rule details. Each incoming model is matched on its own business key
 * (CarTypeID, CarModelID, FeeRuleID or RuleDetailID). Each method opens one DbOperator and walks
 * its list. For each model it asks whether a row with that key exists, closes the reader, then
 * runs either an UPDATE or an INSERT with freshly cleared named parameters, stamping
 * LastUpdateTime from the local clock. The returned list names every model whose statement
 * affected at least one row. Any exception is logged as Fatal and rethrown, so the caller gets no
 * partial result list.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Common.Core;
using Common.DataAccess;
using Common.Entities;
using Common.Entities.BaseData;
using Common.Entities.Parking;



namespace Framework.Common.PlatformDataSync
{
    public partial class UpdateModelStateService
    {

        /// <summary>
        /// Upserts each ParkCarType by CarTypeID and returns the key and incoming ID of every model
        /// that was written. Example: two models, one whose CarTypeID already exists and one that
        /// does not, give one UPDATE and one INSERT. If each statement affects a row, two
        /// UploadResult entries come back in input order. An empty list runs no SQL and returns an
        /// empty list. A null list throws inside the try block and is logged and rethrown.
        /// </summary>
        public List<UploadResult> UpdateParkCarType(List<ParkCarType> listmodel)
        {
            // Collects results only for models whose write affected rows, so a model missing from
            // this list was not applied.
            List<UploadResult> listResult = new List<UploadResult>();
            try
            {
                // One DbOperator serves every model in the list. Its reader and parameter
                // collection are reused, which is why each command below clears and closes what
                // came before.
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {

                    // Models are handled one at a time in input order. This method opens no
                    // transaction, so rows written before a failing model stay written even though
                    // the exception discards the result list.
                    foreach (var model in listmodel)
                    {
                        // Only the existence of a row matters here. The selected ID value is never
                        // read, and duplicates of the key all match the later UPDATE's WHERE
                        // clause.
                        string sqlText = "select ID from ParkCarType where CarTypeID=@CarTypeID ";
                        // Clearing is required because the same db object still holds the previous
                        // model's UPDATE or INSERT parameters. Without it, stale values would be
                        // bound to this query.
                        db.ClearParameters();
                        db.AddParameter("CarTypeID", model.CarTypeID);
                        // The reader is disposed by the using block, but each branch also closes
                        // it explicitly before issuing the next command. This releases it before
                        // the connection is asked to run another statement.
                        using (DbDataReader reader = db.ExecuteReader(sqlText))
                        {
                            // A single row is enough to choose UPDATE. No row means the key is new
                            // locally and gets an INSERT.
                            if (reader.Read())
                            {
                                // Must stay before the write: the same connection runs the next
                                // command while still inside this using block.
                                reader.Close();
                                // Every column except CarTypeID is overwritten from the model, so
                                // a field left at its default on the incoming model replaces the
                                // stored value. MaxValue is wrapped in backticks because it is a
                                // reserved word in MySQL-style SQL.
                                sqlText = string.Format(@"update ParkCarType set CarTypeName=@CarTypeName,PKID=@PKID,BaseTypeID=@BaseTypeID,RepeatIn=@RepeatIn,RepeatOut=@RepeatOut,AffirmIn=@AffirmIn,
                                AffirmOut=@AffirmOut,InBeginTime=@InBeginTime,InEdnTime=@InEdnTime,MaxUseMoney=@MaxUseMoney,AllowLose=@AllowLose,LpDistinguish=@LpDistinguish,InOutEditCar=@InOutEditCar,InOutTime=@InOutTime,
                                CarNoLike=@CarNoLike,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,IsAllowOnlIne=@IsAllowOnlIne,Amount=@Amount,MaxMonth=@MaxMonth,`MaxValue`=@MaxValue,DataStatus=@DataStatus,OverdueToTemp=@OverdueToTemp,
                                LotOccupy=@LotOccupy,Deposit=@Deposit,MonthCardExpiredEnterDay=@MonthCardExpiredEnterDay,AffirmBegin=@AffirmBegin,AffirmEnd=@AffirmEnd,IsNeedCapturePaper=@IsNeedCapturePaper,IsDispatch=@IsDispatch,OnlineUnit=@OnlineUnit,    
                                IsIgnoreHZ=@IsIgnoreHZ,IsShare=@IsShare,IsReserveBit=@IsReserveBit,ChangeAmount=@ChangeAmount where CarTypeID=@CarTypeID "
                                );
                                // Parameters are bound by their @ names, so the AddParameter order
                                // below need not follow the column order in the SQL text. Every
                                // name used in the statement must still be added.
                                db.ClearParameters();
                                db.AddParameter("CarTypeName", model.CarTypeName);
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("BaseTypeID", model.BaseTypeID);
                                db.AddParameter("RepeatIn", model.RepeatIn);
                                db.AddParameter("RepeatOut", model.RepeatOut);
                                db.AddParameter("AffirmIn", model.AffirmIn);
                                db.AddParameter("AffirmOut", model.AffirmOut);
                                // An unset DateTime equals DateTime.MinValue (default(DateTime)),
                                // so it is stored as NULL rather than as that sentinel date. Any
                                // other value is stored as given. Only InBeginTime and InEdnTime
                                // get this treatment; AffirmBegin and AffirmEnd are passed through
                                // unchanged.
                                if (model.InBeginTime == DateTime.MinValue)
                                {
                                    db.AddParameter("InBeginTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("InBeginTime", model.InBeginTime);
                                }
                                // Same MinValue-to-NULL rule as InBeginTime. The column name
                                // InEdnTime must match the SQL text exactly as spelled.
                                if (model.InEdnTime == DateTime.MinValue)
                                {
                                    db.AddParameter("InEdnTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("InEdnTime", model.InEdnTime);
                                }
                                db.AddParameter("MaxUseMoney", model.MaxUseMoney);
                                db.AddParameter("AllowLose", model.AllowLose);
                                db.AddParameter("LpDistinguish", model.LpDistinguish);
                                db.AddParameter("InOutEditCar", model.InOutEditCar);
                                db.AddParameter("InOutTime", model.InOutTime);
                                db.AddParameter("CarNoLike", model.CarNoLike);
                                // The stored LastUpdateTime is this machine's local time at write,
                                // not a timestamp carried by the model.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("IsAllowOnlIne", model.IsAllowOnlIne);
                                db.AddParameter("Amount", model.Amount);
                                db.AddParameter("MaxMonth", model.MaxMonth);
                                db.AddParameter("MaxValue", model.MaxValue);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("OverdueToTemp", model.OverdueToTemp);
                                db.AddParameter("LotOccupy", model.LotOccupy);
                                db.AddParameter("Deposit", model.Deposit);
                                db.AddParameter("MonthCardExpiredEnterDay", model.MonthCardExpiredEnterDay);
                                db.AddParameter("AffirmBegin", model.AffirmBegin);
                                db.AddParameter("AffirmEnd", model.AffirmEnd);
                                // CarTypeID is bound only for the WHERE clause; the key itself is
                                // never changed by an update.
                                db.AddParameter("CarTypeID", model.CarTypeID);
                                db.AddParameter("IsNeedCapturePaper", model.IsNeedCapturePaper);
                                db.AddParameter("IsDispatch", model.IsDispatch);
                                db.AddParameter("OnlineUnit", model.OnlineUnit);
                                db.AddParameter("IsIgnoreHZ", model.IsIgnoreHZ);
                                db.AddParameter("IsShare", model.IsShare);
                                db.AddParameter("IsReserveBit", model.IsReserveBit);
                                db.AddParameter("ChangeAmount", model.ChangeAmount);
                                // Returns the number of affected rows. Only a positive count puts
                                // this model in the result list.
                                int result = db.ExecuteNonQuery(sqlText);
                                if (result > 0)
                                {
                                    // RecordID carries the business key used for matching, while
                                    // ID echoes the incoming model's own ID. The local row's ID
                                    // read above is not used.
                                    listResult.Add(new UploadResult { RecordID = model.CarTypeID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert supplies CarTypeID explicitly and lists no ID column,
                                // so the local table's ID is whatever the table assigns.
                                sqlText = string.Format(@"insert into ParkCarType( CarTypeID,CarTypeName,PKID,BaseTypeID,RepeatIn,RepeatOut,AffirmIn,
                                                                                            AffirmOut,InBeginTime,InEdnTime,MaxUseMoney,AllowLose,LpDistinguish,InOutEditCar,InOutTime,
                                                                                            CarNoLike,LastUpdateTime,HaveUpdate,IsAllowOnlIne,Amount,MaxMonth,`MaxValue`,DataStatus,OverdueToTemp,
                                                                                            LotOccupy,Deposit,MonthCardExpiredEnterDay,AffirmBegin,AffirmEnd,IsNeedCapturePaper,IsDispatch,OnlineUnit,IsIgnoreHZ,IsShare,IsReserveBit,ChangeAmount)
                                                                                values(@CarTypeID,@CarTypeName,@PKID,@BaseTypeID,@RepeatIn,@RepeatOut,@AffirmIn,
                                                                                            @AffirmOut,@InBeginTime,@InEdnTime,@MaxUseMoney,@AllowLose,@LpDistinguish,@InOutEditCar,@InOutTime,
                                                                                            @CarNoLike,@LastUpdateTime,@HaveUpdate,@IsAllowOnlIne,@Amount,@MaxMonth,@MaxValue,@DataStatus,@OverdueToTemp,
                                                                                            @LotOccupy,@Deposit,@MonthCardExpiredEnterDay,@AffirmBegin,@AffirmEnd,@IsNeedCapturePaper,@IsDispatch,@OnlineUnit,@IsIgnoreHZ,@IsShare,@IsReserveBit,@ChangeAmount)");
                                db.ClearParameters();
                                db.AddParameter("CarTypeID", model.CarTypeID);
                                db.AddParameter("CarTypeName", model.CarTypeName);
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("BaseTypeID", model.BaseTypeID);
                                db.AddParameter("RepeatIn", model.RepeatIn);
                                db.AddParameter("RepeatOut", model.RepeatOut);
                                db.AddParameter("AffirmIn", model.AffirmIn);
                                db.AddParameter("AffirmOut", model.AffirmOut);
                                // The insert applies the same MinValue-to-NULL rule as the update,
                                // so both paths store an unset start time identically.
                                if (model.InBeginTime == DateTime.MinValue)
                                {
                                    db.AddParameter("InBeginTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("InBeginTime", model.InBeginTime);
                                }
                                if (model.InEdnTime == DateTime.MinValue)
                                {
                                    db.AddParameter("InEdnTime", DBNull.Value);
                                }
                                else
                                {
                                    db.AddParameter("InEdnTime", model.InEdnTime);
                                }
                                db.AddParameter("MaxUseMoney", model.MaxUseMoney);
                                db.AddParameter("AllowLose", model.AllowLose);
                                db.AddParameter("LpDistinguish", model.LpDistinguish);
                                db.AddParameter("InOutEditCar", model.InOutEditCar);
                                db.AddParameter("InOutTime", model.InOutTime);
                                db.AddParameter("CarNoLike", model.CarNoLike);
                                // As in the update branch, a fresh local timestamp is used even
                                // for rows seen for the first time.
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("IsAllowOnlIne", model.IsAllowOnlIne);
                                db.AddParameter("Amount", model.Amount);
                                db.AddParameter("MaxMonth", model.MaxMonth);
                                db.AddParameter("MaxValue", model.MaxValue);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("OverdueToTemp", model.OverdueToTemp);
                                db.AddParameter("LotOccupy", model.LotOccupy);
                                db.AddParameter("Deposit", model.Deposit);
                                db.AddParameter("MonthCardExpiredEnterDay", model.MonthCardExpiredEnterDay);
                                db.AddParameter("AffirmBegin", model.AffirmBegin);
                                db.AddParameter("AffirmEnd", model.AffirmEnd);
                                db.AddParameter("IsNeedCapturePaper", model.IsNeedCapturePaper);
                                db.AddParameter("IsDispatch", model.IsDispatch);
                                db.AddParameter("OnlineUnit", model.OnlineUnit);
                                db.AddParameter("IsIgnoreHZ", model.IsIgnoreHZ);
                                db.AddParameter("IsShare", model.IsShare);
                                db.AddParameter("IsReserveBit", model.IsReserveBit);
                                db.AddParameter("ChangeAmount", model.ChangeAmount);
                                // An insert that reports zero affected rows leaves this model out
                                // of the result, just as a zero-row update does.
                                int result = db.ExecuteNonQuery(sqlText);
                                if (result > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = model.CarTypeID, ID = model.ID });
                                }
                            }
                        }

                    }
                }
                // Reached only when every model was processed without an exception. The list may
                // be shorter than the input when some writes affected no rows.
                return listResult;
            }
            catch (Exception e)
            {
                // Only the exception message is logged here, not the stack trace. The rethrow
                // below is what reaches the caller.
                logger.Fatal("上传下载车类信息异常：UploadParkCarType()" + e.Message + "\r\n");
                // Rethrowing sends the error to the caller. Any results gathered for earlier
                // models are dropped with it.
                throw e;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Upserts each ParkCarModel by CarModelID using the same select-then-write flow as the car
        /// type method. It returns the CarModelID and incoming ID of every model whose UPDATE or
        /// INSERT affected at least one row. Empty input yields an empty list without touching the
        /// database.
        /// </summary>
        public List<UploadResult> UpdateParkCarModel(List<ParkCarModel> listmodel)
        {
            List<UploadResult> listResult = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {

                    foreach (var model in listmodel)
                    {
                        // The lookup key is CarModelID. A model whose key is already present is
                        // updated in place instead of being inserted a second time.
                        string sqlText = "select ID from ParkCarModel where CarModelID=@CarModelID ";
                        db.ClearParameters();
                        db.AddParameter("CarModelID", model.CarModelID);
                        using (DbDataReader reader = db.ExecuteReader(sqlText))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // Overwrites every column except CarModelID, including the day and
                                // night money caps and their time windows. None of these times get
                                // the MinValue-to-NULL conversion used for car types, so an unset
                                // time is written as DateTime's default.
                                sqlText = string.Format(@"update ParkCarModel set CarModelName=@CarModelName,PKID=@PKID,IsDefault=@IsDefault,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,
                                DataStatus=@DataStatus,MaxUseMoney=@MaxUseMoney,IsNaturalDay=@IsNaturalDay,PlateColor=@PlateColor ,NoWeightCantOut=@NoWeightCantOut 
                                ,DayMaxMoney=@DayMaxMoney,NightMaxMoney=@NightMaxMoney,DayStartTime=@DayStartTime,DayEndTime=@DayEndTime,NightStartTime=@NightStartTime,NightEndTime=@NightEndTime,NaturalTime=@NaturalTime where CarModelID=@CarModelID "
                                );
                                db.ClearParameters();
                                db.AddParameter("CarModelName", model.CarModelName);
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("IsDefault", model.IsDefault);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // CarModelID is bound here only to satisfy the WHERE clause of the
                                // update.
                                db.AddParameter("CarModelID", model.CarModelID);
                                db.AddParameter("MaxUseMoney", model.MaxUseMoney);
                                db.AddParameter("IsNaturalDay", model.IsNaturalDay);
                                db.AddParameter("PlateColor", model.PlateColor);

                                db.AddParameter("DayMaxMoney", model.DayMaxMoney);
                                db.AddParameter("NightMaxMoney", model.NightMaxMoney);
                                db.AddParameter("DayStartTime", model.DayStartTime);
                                db.AddParameter("DayEndTime", model.DayEndTime);
                                db.AddParameter("NightStartTime", model.NightStartTime);
                                db.AddParameter("NightEndTime", model.NightEndTime);
                                db.AddParameter("NaturalTime", model.NaturalTime);
                                // Added last, but the statement binds it by name, so its position
                                // in this sequence does not matter.
                                db.AddParameter("NoWeightCantOut", model.NoWeightCantOut);
                                int result = db.ExecuteNonQuery(sqlText);
                                if (result > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = model.CarModelID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The inserted column list matches the update's columns plus
                                // CarModelID as the key. The local ID column is left to the table.
                                sqlText = string.Format(@"insert into ParkCarModel(CarModelID,CarModelName,PKID,IsDefault,LastUpdateTime,HaveUpdate,DataStatus,MaxUseMoney,IsNaturalDay,PlateColor
                                                    ,DayMaxMoney,NightMaxMoney,DayStartTime,DayEndTime,NightStartTime,NightEndTime,NaturalTime,NoWeightCantOut)
                                                    values(@CarModelID,@CarModelName,@PKID,@IsDefault,@LastUpdateTime,@HaveUpdate,@DataStatus,@MaxUseMoney,@IsNaturalDay,@PlateColor
                                                    ,@DayMaxMoney,@NightMaxMoney,@DayStartTime,@DayEndTime,@NightStartTime,@NightEndTime,@NaturalTime,@NoWeightCantOut)");
                                // Cleared again because the SELECT's CarModelID parameter is still
                                // attached to db from the lookup.
                                db.ClearParameters();
                                db.AddParameter("CarModelName", model.CarModelName);
                                db.AddParameter("PKID", model.PKID);
                                db.AddParameter("IsDefault", model.IsDefault);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // In the insert, CarModelID fills the key column instead of
                                // filtering, so the same parameter name serves both branches.
                                db.AddParameter("CarModelID", model.CarModelID);
                                db.AddParameter("MaxUseMoney", model.MaxUseMoney);
                                db.AddParameter("IsNaturalDay", model.IsNaturalDay);
                                db.AddParameter("PlateColor", model.PlateColor);

                                db.AddParameter("DayMaxMoney", model.DayMaxMoney);
                                db.AddParameter("NightMaxMoney", model.NightMaxMoney);
                                db.AddParameter("DayStartTime", model.DayStartTime);
                                db.AddParameter("DayEndTime", model.DayEndTime);
                                db.AddParameter("NightStartTime", model.NightStartTime);
                                db.AddParameter("NightEndTime", model.NightEndTime);
                                db.AddParameter("NaturalTime", model.NaturalTime);
                                db.AddParameter("NoWeightCantOut", model.NoWeightCantOut);
                                // A positive affected-row count is the only signal used to report
                                // this model as applied.
                                int result = db.ExecuteNonQuery(sqlText);
                                if (result > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = model.CarModelID, ID = model.ID });
                                }
                            }
                        }

                    }
                }
                // All models were attempted; the list holds only those whose write reported
                // affected rows.
                return listResult;
            }
            catch (Exception e)
            {
                // Logs the failure with the exception message before rethrowing, so the log
                // records which kind of record failed.
                logger.Fatal("上传下载车型信息异常：UploadParkCarModel()" + e.Message + "\r\n");
                throw e;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Upserts each ParkFeeRule by FeeRuleID and reports the written ones. A rule carries
        /// CarTypeID, CarModelID and AreaID as plain values. This method does not check that
        /// matching car types or models exist locally, so the order in which callers sync those
        /// lists is not enforced here.
        /// </summary>
        public List<UploadResult> UpdateParkFeeRule(List<ParkFeeRule> listmodel)
        {
            List<UploadResult> listResult = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {

                    foreach (var model in listmodel)
                    {
                        // Matching is on FeeRuleID alone, not on the car type, car model or area
                        // the rule is attached to.
                        string sqlText = "select ID from ParkFeeRule where FeeRuleID=@FeeRuleID ";
                        db.ClearParameters();
                        db.AddParameter("FeeRuleID", model.FeeRuleID);
                        using (DbDataReader reader = db.ExecuteReader(sqlText))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // RuleText is copied verbatim into the row, so whatever format the
                                // sender uses is stored unchanged and the local side does not
                                // parse it here.
                                sqlText = string.Format(@"update ParkFeeRule set RuleName=@RuleName,FeeType=@FeeType,CarTypeID=@CarTypeID,CarModelID=@CarModelID,AreaID=@AreaID,
                                LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus,RuleText=@RuleText,IsOffline=@IsOffline   where FeeRuleID=@FeeRuleID "
                                );
                                db.ClearParameters();
                                db.AddParameter("RuleName", model.RuleName);
                                db.AddParameter("FeeType", model.FeeType);
                                db.AddParameter("CarTypeID", model.CarTypeID);
                                db.AddParameter("CarModelID", model.CarModelID);
                                // Named binding lets RuleText be added before AreaID even though
                                // the SQL lists it later.
                                db.AddParameter("RuleText", model.RuleText);
                                db.AddParameter("AreaID", model.AreaID);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // Bound only for the WHERE clause, so an update never changes a
                                // rule's key.
                                db.AddParameter("FeeRuleID", model.FeeRuleID);
                                db.AddParameter("IsOffline", model.IsOffline);
                                int result = db.ExecuteNonQuery(sqlText);
                                if (result > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = model.FeeRuleID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // Inserts all eleven columns including FeeRuleID. LastUpdateTime
                                // comes from the local clock, as in the update.
                                sqlText = string.Format(@"insert into ParkFeeRule(FeeRuleID,RuleName,FeeType,CarTypeID,CarModelID,AreaID,LastUpdateTime,HaveUpdate,DataStatus,RuleText,IsOffline)
                                                                values(@FeeRuleID,@RuleName,@FeeType,@CarTypeID,@CarModelID,@AreaID,@LastUpdateTime,@HaveUpdate,@DataStatus,@RuleText,@IsOffline)");
                                db.ClearParameters();
                                db.AddParameter("FeeRuleID", model.FeeRuleID);
                                db.AddParameter("RuleName", model.RuleName);
                                db.AddParameter("FeeType", model.FeeType);
                                db.AddParameter("CarTypeID", model.CarTypeID);
                                db.AddParameter("CarModelID", model.CarModelID);
                                db.AddParameter("RuleText", model.RuleText);
                                db.AddParameter("AreaID", model.AreaID);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // The last parameter the insert needs; every @ name in the insert
                                // SQL has now been added once.
                                db.AddParameter("IsOffline", model.IsOffline);
                                int result = db.ExecuteNonQuery(sqlText);
                                if (result > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = model.FeeRuleID, ID = model.ID });
                                }
                            }
                        }
                    }
                }
                return listResult;
            }
            catch (Exception e)
            {
                // Logged with the exception message and then rethrown, matching the error handling
                // of the other three methods.
                logger.Fatal("上传下载收费规则异常：UploadParkFeeRule()" + e.Message + "\r\n");
                throw e;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Upserts each ParkFeeRuleDetail by RuleDetailID. Details link to a rule through RuleID,
        /// which is stored as given, with no check that the rule exists locally. The method returns
        /// RuleDetailID and the incoming ID for every detail whose write affected rows.
        /// </summary>
        public List<UploadResult> UpdateParkFeeRuleDetail(List<ParkFeeRuleDetail> listmodel)
        {
            List<UploadResult> listResult = new List<UploadResult>();
            try
            {
                using (DbOperator db = ConnectionManager.CreateReadConnection())
                {

                    foreach (var model in listmodel)
                    {
                        // The detail's own RuleDetailID is the match key. Several details may
                        // share one RuleID and each is upserted separately.
                        string sqlText = "select ID from ParkFeeRuleDetail where RuleDetailID=@RuleDetailID ";
                        db.ClearParameters();
                        db.AddParameter("RuleDetailID", model.RuleDetailID);
                        using (DbDataReader reader = db.ExecuteReader(sqlText))
                        {
                            if (reader.Read())
                            {
                                reader.Close();
                                // Overwrites the time window, free time, first-period and two loop
                                // pricing fields as given. Limit is backtick-quoted because it is
                                // a reserved word in MySQL-style SQL.
                                sqlText = string.Format(@"update ParkFeeRuleDetail set RuleID=@RuleID,StartTime=@StartTime,EndTime=@EndTime,Supplement=@Supplement,LoopType=@LoopType,
                                `Limit`=@Limit,FreeTime=@FreeTime,FirstTime=@FirstTime,FirstFee=@FirstFee,Loop1PerTime=@Loop1PerTime,Loop1PerFee=@Loop1PerFee,
                                Loop2Start=@Loop2Start,Loop2PerTime=@Loop2PerTime,Loop2PerFee=@Loop2PerFee,LastUpdateTime=@LastUpdateTime,HaveUpdate=@HaveUpdate,DataStatus=@DataStatus 
                                where RuleDetailID=@RuleDetailID "
                                );
                                db.ClearParameters();
                                db.AddParameter("RuleID", model.RuleID);
                                db.AddParameter("StartTime", model.StartTime);
                                db.AddParameter("EndTime", model.EndTime);
                                db.AddParameter("Supplement", model.Supplement);
                                db.AddParameter("LoopType", model.LoopType);
                                // The parameter name is Limit without backticks; only the column
                                // name in the SQL text needs quoting.
                                db.AddParameter("Limit", model.Limit);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("FirstTime", model.FirstTime);
                                db.AddParameter("FirstFee", model.FirstFee);
                                db.AddParameter("Loop1PerTime", model.Loop1PerTime);
                                db.AddParameter("Loop1PerFee", model.Loop1PerFee);
                                db.AddParameter("Loop2Start", model.Loop2Start);
                                db.AddParameter("Loop2PerTime", model.Loop2PerTime);
                                db.AddParameter("Loop2PerFee", model.Loop2PerFee);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                db.AddParameter("RuleDetailID", model.RuleDetailID);
                                int result = db.ExecuteNonQuery(sqlText);
                                if (result > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = model.RuleDetailID, ID = model.ID });
                                }
                            }
                            else
                            {
                                reader.Close();
                                // The insert column list mirrors the update's columns with
                                // RuleDetailID added as the key. The local ID column is left to
                                // the table.
                                sqlText = string.Format(@"insert into ParkFeeRuleDetail(RuleDetailID,RuleID,StartTime,EndTime,Supplement,LoopType,`Limit`,FreeTime,FirstTime,FirstFee,
                                                                                Loop1PerTime,Loop1PerFee,Loop2Start,Loop2PerTime,Loop2PerFee,LastUpdateTime,HaveUpdate,DataStatus)
                                                                                values(@RuleDetailID,@RuleID,@StartTime,@EndTime,@Supplement,@LoopType,@Limit,@FreeTime,@FirstTime,@FirstFee,
                                                                                @Loop1PerTime,@Loop1PerFee,@Loop2Start,@Loop2PerTime,@Loop2PerFee,@LastUpdateTime,@HaveUpdate,@DataStatus)");
                                db.ClearParameters();
                                db.AddParameter("RuleDetailID", model.RuleDetailID);
                                db.AddParameter("RuleID", model.RuleID);
                                db.AddParameter("StartTime", model.StartTime);
                                db.AddParameter("EndTime", model.EndTime);
                                db.AddParameter("Supplement", model.Supplement);
                                db.AddParameter("LoopType", model.LoopType);
                                db.AddParameter("Limit", model.Limit);
                                db.AddParameter("FreeTime", model.FreeTime);
                                db.AddParameter("FirstTime", model.FirstTime);
                                db.AddParameter("FirstFee", model.FirstFee);
                                db.AddParameter("Loop1PerTime", model.Loop1PerTime);
                                db.AddParameter("Loop1PerFee", model.Loop1PerFee);
                                db.AddParameter("Loop2Start", model.Loop2Start);
                                db.AddParameter("Loop2PerTime", model.Loop2PerTime);
                                db.AddParameter("Loop2PerFee", model.Loop2PerFee);
                                db.AddParameter("LastUpdateTime", DateTime.Now);
                                db.AddParameter("HaveUpdate", model.HaveUpdate);
                                db.AddParameter("DataStatus", model.DataStatus);
                                // Only a positive row count adds this detail to the results, as in
                                // every other branch of this class.
                                int result = db.ExecuteNonQuery(sqlText);
                                if (result > 0)
                                {
                                    listResult.Add(new UploadResult { RecordID = model.RuleDetailID, ID = model.ID });
                                }
                            }
                        }

                    }
                }
                // Reached after every detail was written without an exception; details whose write
                // affected no rows are absent from the list.
                return listResult;
            }
            catch (Exception e)
            {
                // Logs only the message text and rethrows, so the caller sees the failure and
                // receives no partial result list.
                logger.Fatal("上传下载收费规则明细异常：UploadParkFeeRuleDetail()" + e.Message + "\r\n");
                throw e;
            }
            finally
            {
            }
        }

    }
}
