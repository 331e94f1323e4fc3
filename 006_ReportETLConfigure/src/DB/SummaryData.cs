/*
 * Represents one summary row for an instance and monitor item in a monthly table, delegating all
 * statistics to a wrapped ReportDATA. The AddInfo setter or the first Add creates that object
 * lazily, or the full constructor builds it from stored totals. Until then the statistic
 * properties throw. Sampling cuts the raw records into fixed-minute averages, and ExceptLastSample
 * drops raw records from the last sampled window onward. CalculateIncrementalValue and
 * ClearRecords pass straight through to the wrapped object.
 */
using System;
using System.Linq;
using ReportETLConfigure.ETL;
using ReportETLConfigure.Log;
using System.Collections.Generic;

namespace ReportETLConfigure.DB
{
    /// <summary>
    /// 日次集計データ格納用クラス
    /// </summary>
    public class SummaryDATA
    {
        private ReportDATA fullRecords;

        /// <summary>
        /// Upper limit on the length of a generated table name, checked by TableNameValidation.
        /// </summary>
        private static readonly int summaryTableNameLen = 128;

        public TransformationItem TrsItem
        {
            get;
            set;
        }

        public ETLItem Tag
        {
            get;
            set;
        }

        /// <summary>
        /// テーブル名をチェックする。
        /// </summary>
        /// <param name="tblName"></param>
        /// <returns></returns>
        public static bool TableNameValidation(string tblName)
        {
            bool flag = false;

            List<string> list = new List<string>();
            list.Add(tblName);
            // The current month only serves to produce a name of final length. The "t_", "_" and
            // six-digit year-month always add nine characters, so a name of up to 119 characters
            // passes.
            list = TableNames(DateTime.Now, list);
            if (list.First().Length <= summaryTableNameLen)
            {
                flag = true;
            }

            return flag;
        }

        /// <summary>
        /// 集計用テーブル名を作成する。
        /// </summary>
        /// <param name="sdt"></param>
        /// <param name="names"></param>
        /// <returns></returns>
        public static List<string> TableNames(DateTime sdt, List<string> names)
        {
            // Uses the same "t_" + name + "_" + yyyyMM pattern as the first constructor, so
            // validation and naming agree.
            return names.Select(r => "t_" + r + "_" + sdt.ToString("yyyyMM")).ToList();
        }


        /// <summary>
        /// SUMMARY_SETUP_ID
        /// </summary>
        public int TermId
        {
            get;
            set;
        }

        /// <summary>
        /// 当該集計データに含まれるインスタンスID
        /// </summary>
        public int InstanceId
        {
            get;
            set;
        }

        /// <summary>
        /// 集计分析中的监视项目ID
        /// </summary>
        public int MonitorId
        {
            get;
            set;
        }

        /// <summary>
        /// 集計テーブル名
        /// </summary>
        public string TableName
        {
            get;
            private set;
        }

        /// <summary>
        /// 集計データ数
        /// </summary>
        public long Count
        {
            get
            {
                // This and every other delegated statistic need fullRecords to exist; otherwise
                // they throw NullReferenceException.
                return fullRecords.Count;
            }
        }

        /// <summary>
        /// 合計値。ただしvarchar型なので、小数点以下はあふれます。
        /// </summary>
        public double Sum
        {
            get
            {
                return fullRecords.Sum;
            }
        }

        /// <summary>
        /// 機器集計の最大値
        /// </summary>
        public double Max
        {
            get
            {
                return fullRecords.Max;
            }
        }

        /// <summary>
        /// 機器集計の最も古い最大値記録日時
        /// </summary>
        public DateTime MaxDt
        {
            get
            {
                return fullRecords.MaxDt;
            }
        }

        /// <summary>
        /// 機器集計の最小値
        /// </summary>
        public double Min
        {
            get
            {
                return fullRecords.Min;
            }
        }

        /// <summary>
        /// 機器集計の最も古い最小値記録日時
        /// </summary>
        public DateTime MinDt
        {
            get
            {
                return fullRecords.MinDt;
            }
        }

        /// <summary>
        /// 機器集計の平均値
        /// </summary>
        public double Avg
        {
            get
            {
                return fullRecords.Avg;
            }
        }

        /// <summary>
        /// 差分値の合計
        /// </summary>
        public double IncTotal
        {
            get
            {
                return fullRecords.IncTotal;
            }
        }

        /// <summary>
        /// 差分値の最大値
        /// </summary>
        public double IncMax
        {
            get
            {
                return fullRecords.IncMax;
            }
        }

        /// <summary>
        /// 差分値算出のための基準値を取得
        /// </summary>
        public double IncBase
        {
            get
            {
                return fullRecords.IncBase;
            }
        }

        /// <summary>
        /// 最後にBirdから送信されたデータの日時
        /// 再集計用
        /// </summary>
        public DateTime NewestDate
        {
            get;
            set;
        }

        /// <summary>
        /// 新規データ数
        /// 再集計用
        /// </summary>
        public long NewRecordCount
        {
            get
            {
                return fullRecords.NewRecordCount;
            }
        }

        public string AddInfo
        {
            get
            {
                return fullRecords.AddInfo;
            }
            set
            {
                // Creating the object here captures the current InstanceId and MonitorId, so set
                // those before AddInfo. Later changes to them do not reach fullRecords.
                if (fullRecords == null)
                {
                    fullRecords = new ReportDATA(InstanceId, MonitorId, value);
                }
                else
                {
                    fullRecords.AddInfo = value;
                }
            }
        }

        /// <summary>
        /// 集計対象テーブルが属する分類
        /// </summary>
        public string DataType
        {
            get;
            set;
        }

        public ReportDATA Records
        {
            get
            {
                return this.fullRecords;
            }
        }

        /// <summary>
        /// ターム開始日から集計テーブル名を作成する
        /// </summary>
        /// <param name="termId"></param>
        /// <param name="sdt"></param>
        /// <param name="tName"></param>
        public SummaryDATA(int termId, DateTime sdt, string tName, string addInfo = "")
        {
            // Leaves InstanceId at 0, MonitorId at int.MinValue and fullRecords null until AddInfo
            // is set or Add is called.
            TermId = termId;
            TableName = "t_" + tName + "_" + sdt.ToString("yyyyMM");
            MonitorId = int.MinValue;
        }

        public SummaryDATA(int termId, int insId, int monId, string tName,
            Int64 cnt, double sum, double max, DateTime maxdt, double min, DateTime mindt, double avg,
            DateTime nd,
            string addInfo,
            double incBase, double incMax, double incTotal)
        {
            TermId = termId;
            InstanceId = insId;
            TableName = tName;
            MonitorId = monId;
            NewestDate = nd;
            // The wrapped object starts with the stored totals and no raw records. Count, Sum and
            // the rest reflect the stored row until Add appends new values, and Avg is recomputed
            // from Sum and Count.
            fullRecords = new ReportDATA(insId,monId,addInfo,cnt,sum,max,maxdt,min,mindt,incBase,incTotal,incMax);
        }

        public bool Add(Int64 insId, DateTime recTime, string val)
        {
            Logger.Instance.Trace("");
            bool b = true;
            // A value for another instance throws InvalidOperationException. fullRecords must hold
            // the same InstanceId, or ReportDATA.Add throws as well. This method always returns
            // true.
            if (!insId.Equals(InstanceId))
            {
                throw new InvalidOperationException();
            }
            if (fullRecords == null)
            {
                // Created lazily with an empty AddInfo when neither the full constructor nor the
                // AddInfo setter made one.
                fullRecords = new ReportDATA(InstanceId,MonitorId,string.Empty);
            }
            this.fullRecords.Add(insId, recTime, val);
            return b;
        }

        /// <summary>
        /// BIRDのデータから取得したデータをADDする
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Add(ReportDATA data)
        {
            Logger.Instance.Trace("");
            bool b = true;
            if (fullRecords == null)
            {
                // Adopts the passed object itself. From then on the caller's ReportDATA and this
                // summary share one instance, including its carried totals.
                fullRecords = data;
            }
            else
            {
                // Only raw records are copied, and the passed object's carried totals are not
                // merged. Each record's InstanceId must match fullRecords.
                foreach (DATA d in data)
                {
                    fullRecords.Add(d);
                }
            }

            return b;
        }

        /// <summary>
        /// INTERVAL指定されたタームの最小値毎の平均値を算出する。
        /// このメソッドは差分値の算出時に起動されるので、最終サンプリングより後にあるデータは除外する
        /// </summary>
        /// <param name="interval"></param>
        /// <returns></returns>
        public bool ExceptLastSample(int interval)
        {
            Logger.Instance.Trace("");
            var sampleData = Sampling(interval);
            if (sampleData.Count.Equals(0))
            {
                return true;
            }

            // The last sample is stamped with the start of the last window that held data, so
            // records from that window onward are removed. Example: with interval 5 and records up
            // to 10:07, records from 10:05 on are dropped.
            DateTime exceptFrom = sampleData.LastOrDefault().RecTime;

            fullRecords.ExceptLastSample(exceptFrom);

            return true;
        }

        /// <summary>
        /// 統計データを作成するための
        /// ランダム入出力型の「統計データテーブル」に格納された
        /// 個々のデータを一括でデータベーステーブルに登録できる形式
        /// （フォーマット）に変換するメソッド
        /// </summary>
        /// <returns></returns>
        public ReportDATA Sampling(int interval)
        {
            Logger.Instance.Trace("");
            var records = new ReportDATA(InstanceId,MonitorId,AddInfo);
            // fullRecords must exist here. Count includes carried totals, so a stored row with no
            // new records passes the first check and is caught by the second.
            if (this.fullRecords.Count.Equals(0))
            {
                return records;
            }
            if (this.fullRecords.NewRecordCount.Equals(0))
            {
                return records;
            }

            // The range comes from the first and last records in list order, so records are
            // expected in ascending time.
            DateTime min = fullRecords.FirstOrDefault().RecTime;
            DateTime max = fullRecords.LastOrDefault().RecTime;
            Logger.Instance.Debug(min.Date.ToString() + "->" + max.AddDays(1).Date.ToString());
            // Steps from midnight of the first record's day to midnight after the last record's
            // day. interval must be positive, or dt never advances. With interval 60 and records
            // within one day, 24 windows are tried and empty ones are skipped.
            for( DateTime dt = min.Date; 
                dt < max.AddDays(1).Date; 
                dt = dt.AddMinutes(interval) )
            {
                // インターバル間隔のデータを生成する
                DATA avgData = null;
                // Each window rescans all raw records inside TermAverage.
                if (fullRecords.TermAverage(dt, interval, out avgData))
                {
                    records.Add(avgData);
                }
            }


            return records;
        }

        public override bool Equals(object obj)
        {
            SummaryDATA data = obj as SummaryDATA;
            if (data == null)
            {
                return false;
            }

            // Identity is instance, monitor and table name only. Statistics and TermId are not
            // compared, which matches GetHashCode.
            if(!InstanceId.Equals(data.InstanceId))
            {
                return false;
            }

            if(!MonitorId.Equals(data.MonitorId))
            {
                return false;
            }

            if(!TableName.Equals(data.TableName))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return InstanceId.GetHashCode() ^ MonitorId.GetHashCode() ^ TableName.GetHashCode();
        }

        public override string ToString()
        {
            // Reads the delegated statistics, so it throws while fullRecords is null.
            return string.Format("InstanceId:{0}, Count:{1}, Sum:{2}, Max:{3}, Min:{4}, Avg:{5}", InstanceId, Count, Sum, Max, Min, Avg);
        }

        public void CalculateIncrementalValue()
        {
            this.fullRecords.CalculateIncrementalValue();
        }

        public void ClearRecords()
        {
            // Clears only the raw records. The carried totals remain, so Count and Sum fall back
            // to the stored row values.
            this.fullRecords.RemoveAll();
        }
    }
}
