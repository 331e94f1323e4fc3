using System;
using System.Collections.Generic;
using System.Linq;
using ReportETLConfigure.Log;

namespace ReportETLConfigure.DB
{
    /// <summary>
    /// Add accepts only records whose InstanceId matches, so every enumerated DATA belongs to this
    /// instance. Enumeration covers the raw records only, never the carried totals.
    /// </summary>
    public class ReportDATA : IEnumerable<DATA>
    {
        //------------------------------------------------
        // private field
        //------------------------------------------------
        private List<DATA> _records;
        /// <summary>
        /// _count through _incMax hold the carried aggregates. The public statistics add the
        /// contribution of _records on top of them.
        /// </summary>
        private long _count;
        private double _sum;
        private double _max;
        private DateTime _maxDt;
        private double _min;
        private DateTime _minDt;
        private double _incBase;
        private double _incTotal;
        private double _incMax;


        //------------------------------------------------
        // Property
        //------------------------------------------------
        #region Property


        /// <summary>
        /// BirdおよびSpiderで取得した機器を一意に同定するためのインスタンスID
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
        /// データ数
        /// </summary>
        public long Count
        {
            get
            {
                // Example: a carried count of 10 plus 3 new records reads as 13.
                return _count + _records.Count;
            }
            private set
            {
                _count = value;
            }
        }
        
        public long NewRecordCount
        {
            get
            {
                return _records.Count;
            }
        }

        /// <summary>
        /// 合計値。ただしvarchar型なので、小数点以下はあふれます。
        /// </summary>
        public double Sum
        {
            get
            {
                double sum = double.MinValue;
                try
                {
                    sum = this._sum + _records.Sum(r => Convert.ToDouble(r.Value));
                }
                catch (Exception ex)
                {
                    Logger.Instance.Debug(ex.Message);
                    sum = double.MinValue;
                }
                return sum;
            }
            private set
            {
                _sum = value;
            }
        }

        /// <summary>
        /// 機器集計の最大値
        /// </summary>
        public double Max
        {
            get
            {
                double max = double.MinValue;
                // With no new records the stored maximum is returned unchanged, including the
                // double.MinValue set by the three-argument constructor.
                if (_records.Count == 0)
                {
                    return _max;
                }
                try
                {
                    double newMax = _records.Max(r => Convert.ToDouble(r.Value));
                    max = _max > newMax ? _max : newMax;
                }
                catch (Exception ex)
                {
                    Logger.Instance.Debug(ex.Message);
                    max = double.MinValue;
                }
                return max;
            }
            private set
            {
                _max = value;
            }
        }

        /// <summary>
        /// 機器集計の最も古い最大値記録日時
        /// </summary>
        public DateTime MaxDt
        {
            get
            {
                DateTime maxdt = DateTime.MinValue;
                try
                {
                    if (_records.Count == 0)
                    {
                        return _maxDt;
                    }

                    double max = Max;
                    // A parse failure inside Max yields DateTime.MinValue here.
                    if (max.Equals(double.MinValue))
                    {
                        return maxdt;
                    }
                    string maxStr = max.ToString();
                    // The record is found by comparing its Value text with max.ToString(), so the
                    // two must render identically. When the maximum came from the carried value,
                    // no record matches and _maxDt is returned. Example: _max 3 at 09:00, records
                    // "5" at 10:00, "7" at 10:05 and "7" at 10:10. Max is 7, the last "7" is
                    // picked, and 10:10 is later than 09:00, so the result is 10:10.
                    DATA data = _records.Where(r => r.Value.Equals(maxStr)).LastOrDefault();
                    if (data == null)
                    {
                        maxdt = _maxDt;
                    }
                    else
                    {
                        maxdt = _maxDt < data.RecTime ? data.RecTime : _maxDt;
                    }

                }
                catch (Exception ex)
                {
                    Logger.Instance.Debug(ex.Message);
                    maxdt = DateTime.MinValue;
                }
                return maxdt;
            }
            private set
            {
                _maxDt = value;
            }
        }

        /// <summary>
        /// 機器集計の最小値
        /// </summary>
        public double Min
        {
            get
            {
                double min = 0;
                if (_records.Count == 0)
                {
                    return _min;
                }

                try
                {
                    double newMin = _records.Min(r => Convert.ToDouble(r.Value));
                    // Takes the smaller of the carried and the new minimum. The three-argument
                    // constructor sets _min to double.MaxValue, so there the record minimum always
                    // wins.
                    min = _min < newMin ? _min : newMin;
                }
                catch (Exception ex)
                {
                    Logger.Instance.Debug(ex.Message);
                    min = double.MinValue;
                }
                return min;
            }
            private set
            {
                _min = value;
            }
        }

        /// <summary>
        /// 機器集計の最も古い最小値記録日時
        /// </summary>
        public DateTime MinDt
        {
            get
            {
                DateTime mindt = DateTime.MinValue;
                if (_records.Count == 0)
                {
                    return _minDt;
                }
                try
                {
                    // Min is recomputed on each use here, re-parsing all records. A failure leaves
                    // mindt at DateTime.MinValue.
                    if (!Min.Equals(Double.MinValue))
                    {
                        string minStr = Min.ToString();
                        // FirstOrDefault picks the first matching record in list order, the
                        // counterpart of the LastOrDefault used for the maximum.
                        DATA data = _records.Where(r => r.Value.Equals(minStr)).FirstOrDefault();
                        if (data == null)
                        {
                            mindt = _minDt;
                        }
                        else
                        {
                            // Keeps the earlier time, so the oldest occurrence of the min wins,
                            // unless the records bring a lower min than the carried-over one.
                            mindt = (_minDt > data.RecTime || Min < _min) ? data.RecTime : _minDt;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Debug(ex.Message);
                    mindt = DateTime.MinValue;
                }
                return mindt;
            }
            private set
            {
                _minDt = value;
            }
        }

        /// <summary>
        /// 機器集計の平均値
        /// </summary>
        public double Avg
        {
            get
            {
                try
                {
                    // Count is zero only when there is no carried count and no record. The
                    // double.MinValue sentinel then stands for no average.
                    if (Count.Equals(0))
                    {
                        return Double.MinValue;
                    }

                    if (Sum.Equals(double.MinValue))
                    {
                        return Double.MinValue;
                    }

                    // Sum and Count both include the carried part. Example: a carried sum of 10
                    // over 2 values plus records "4" and "6" gives 20 / 4 = 5.
                    return (Sum / Count);
                }
                catch (Exception ex)
                {
                     Logger.Instance.Debug(ex.Message);
                    return  Double.MinValue;
                }
            }
        }

        /// <summary>
        /// 差分値算出のための基準値を取得
        /// </summary>
        public double IncBase
        {
            get
            {
                return _incBase;
            }
            private set
            {
                _incBase = value;
            }
        }

        /// <summary>
        /// 差分値の合計
        /// </summary>
        public double IncTotal
        {
            get
            {
                return _incTotal;
            }
            private set
            {
                _incTotal = value;
            }
        }

        /// <summary>
        /// 差分値の最大値
        /// </summary>
        public double IncMax
        {
            get
            {
                return _incMax;
            }
            private set
            {
                _incMax = value;
            }
        }

        #region 计算增量值
        /// <summary>
        /// 计算增量值
        /// </summary>
        public void CalculateIncrementalValue()
        {
            //差分値の最大値
            double newIncMax = _incMax;
            //差分値の合計
            double newIncTotal = _incTotal.Equals(double.MinValue) ? 0 : _incTotal;
            //先頭データの場合は設定値を初期値とする
            double newIncBase = _incBase;

            // Walks the records in list order and compares each value with the previous one, or
            // with the carried IncBase for the first. Only increases are summed. Example starting
            // from the all-MinValue state with values 100, 150, 120, 130: the base becomes 100,
            // then +50, then 0 for the drop, then +10. That gives IncTotal 60, IncMax 50 and
            // IncBase 130.
            try
            {
                foreach (DATA data in _records)
                {
                    //差分値算出の元値
                    double bsVal = Convert.ToDouble(data.Value);
                    //初回は、元値を自身にセットする
                    if (newIncBase.Equals(double.MinValue))
                    {
                        newIncBase = bsVal;
                    }
                    else if (!newIncBase.Equals(bsVal))
                    {
                        //増加なし又は、負の値となった場合は「０」とする
                        double incTmp = Math.Max(0, bsVal - newIncBase);
                        //確定値を探す
                        newIncMax = newIncMax < incTmp ? incTmp : newIncMax;
                        newIncTotal += incTmp;
                    }
                    //比較用の元値をセット
                    newIncBase = bsVal;
                }

            }
            catch (Exception ex)
            {
                Logger.Instance.Debug(ex.Message);
                // Returning here discards all partial results. One unparsable value leaves
                // IncBase, IncTotal and IncMax exactly as they were.
                return;
            }

            // IncMax is still MinValue when no step changed the value, such as a single record or
            // all-equal values. It is then reported as 0.
            if (newIncMax.Equals(Double.MinValue))
            {
                newIncMax = 0;
            }

            //差分値算出の基準値を保持（次回算出用）
            this.IncBase = newIncBase;
            // The three results are written only after the whole loop has succeeded, so they
            // always change together.
            this.IncMax = newIncMax;
            this.IncTotal = newIncTotal;
        }
        #endregion

        /// <summary>
        /// アドインフォ
        /// </summary>
        public string AddInfo
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Seeds the extremes so the first real value wins: Max at double.MinValue, Min at
        /// double.MaxValue, MinDt at DateTime.MaxValue. The increment fields start at
        /// double.MinValue, which CalculateIncrementalValue reads as having no base yet.
        /// </summary>
        public ReportDATA(int insId, int monId, string ai)
        {
            _records = new List<DATA>();
            InstanceId = insId;
            MonitorId = monId;
            AddInfo = ai;
            Count = 0;
            Sum = 0.0;
            Max = double.MinValue;
            MaxDt = DateTime.MinValue;
            Min = double.MaxValue;
            MinDt = DateTime.MaxValue;
            IncBase = double.MinValue;
            IncTotal = double.MinValue;
            IncMax = double.MinValue;
        }

        /// <summary>
        /// Runs the three-argument constructor first, then overwrites every carried aggregate with
        /// the stored values. Avg is not stored; it is always derived from Sum and Count.
        /// </summary>
        public ReportDATA(
            int insId, 
            int monId, 
            string ai, 
            long cnt, 
            double sum, 
            double max, 
            DateTime maxdt, 
            double min, 
            DateTime mindt, 
            double incBase,
            double incTotal,
            double incMax
            )
            :this(insId, monId, ai)
        {
                Count = cnt;
                Sum = sum;
                Max = max;
                MaxDt = maxdt;
                Min = min;
                MinDt = mindt;
                IncBase = incBase;
                IncTotal = incTotal;
                IncMax = incMax;
        }

        /// <summary>
        /// 値追加
        /// </summary>
        /// <param name="insId"></param>
        /// <param name="recTime"></param>
        /// <param name="val"></param>
        public void Add(Int64 insId, DateTime recTime, string val)
        {
            Add(new DATA(insId, recTime, val,AddInfo));
        }

        /// <summary>
        /// 値追加
        /// </summary>
        /// <param name="dt"></param>
        public void Add(DATA dt)
        {
            // The Int64 dt.InstanceId is compared by value with the int InstanceId. A mismatch
            // throws rather than mixing instances.
            if (dt.InstanceId.Equals(InstanceId))
            {
                _records.Add(dt);
            }
            else
            {
                throw new Exception("Invalid InstanceId ○:" + InstanceId.ToString() + "×:" + dt.InstanceId.ToString());
            }

        }

        /// <summary>
        /// 値削除
        /// </summary>
        /// <param name="dt"></param>
        public void Remove(DATA dt)
        {
            // DATA does not override Equals, so only the very same object reference is found and
            // removed.
            if (_records.Contains(dt))
            {
                _records.Remove(dt);
            }
        }

        /// <summary>
        /// 全クリア
        /// </summary>
        public void RemoveAll()
        {
            _records.Clear();
        }

        /// <summary>
        /// 直前の時間より後のデータを削除する
        /// 最終サンプリングが直前の集計データとかぶる場合に使用
        /// </summary>
        /// <param name="time"></param>
        public bool ExceptLastSample(DateTime time)
        {
            Logger.Instance.Trace(_records.Count.ToString());
            // Removes every record at or after time, inclusive, and always reports true.
            _records.RemoveAll(r => r.RecTime >= time);
            Logger.Instance.Trace(_records.Count.ToString());
            return true;
        }

        /// <summary>
        /// 分単位でデータを集める
        /// サンプリングの単位で算出し、SETされたreportDataに格納する
        /// </summary>
        /// <param name="sd"></param>
        public bool TermAverage(DateTime sd, int intMinutes, out DATA avgData)
        {
            ReportDATA tmpData = new ReportDATA(this.InstanceId,MonitorId,AddInfo);
            //追加情報を一時保持用インスタンスに追加
            string vals = this._records.FirstOrDefault()?.AddInfo;

            // The window is half-open, [sd, sd + intMinutes). With sd 10:00 and 5 minutes, records
            // at 10:00 and 10:03 count, and one at 10:05 belongs to the next window.
            var tmp = _records.Where(r => r.RecTime >= sd && r.RecTime < sd.AddMinutes(intMinutes)).ToList();
            if (tmp.Count.Equals(0))
            {
                avgData = null;
                return false;
            }

            foreach(DATA data in tmp)
            {
                tmpData.Add(data);
            }

            // The temporary instance has no carried totals, so Avg is simply the window mean; for
            // example "2" and "4" give "3". A parse failure yields the text of double.MinValue.
            // The result is stamped with the window start, not with a record time.
            avgData = new DATA(InstanceId, sd, tmpData.Avg.ToString(), vals);


            return true;
        }

        public IEnumerator<DATA> GetEnumerator()
        {
            return ((IEnumerable<DATA>)_records).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// An immutable single measurement. Value stays as text, and the ReportDATA statistics parse it
    /// each time they are read.
    /// </summary>
    public class DATA
    {
        public Int64 InstanceId
        {
            get;
            private set;
        }

        public DateTime RecTime
        {
            get;
            private set;
        }

        public string Value
        {
            get;
            private set;
        }

        public string AddInfo
        {
            get;
            private set;
        }

        public DATA(Int64 insId, DateTime recTime, string val,string ai)
        {
            InstanceId = insId;
            RecTime = recTime;
            Value = val;
            AddInfo = ai;
        }
    }
}
