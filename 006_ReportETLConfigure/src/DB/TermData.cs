/*
 * Describes one aggregation term by its start, end and execution date. The dates are either
 * computed from a start date and base day or loaded with fixed bounds. Two terms are equal when
 * their start dates match, regardless of id or end.
 */
using System;
using ReportETLConfigure.ETL;

namespace ReportETLConfigure.DB
{
    public class TermDATA
    {
        private DateTime _startDate;
        private DateTime _endDate;

        public int TermId
        {
            get;
            set;
        }

        public DateTime ExeDate
        {
            get;
            set;
        }

        public DateTime StartDate
        {
            get { return _startDate; }
        } 

        public DateTime EndDate
        {
            get { return _endDate; }
        } 

        public string InventoryTableName
        {
            get
            {
                // Monthly inventory table name for the term's start month, in the same
                // t_..._yyyyMM form the summary tables use.
                return "t_inventory_" + _startDate.ToString("yyyyMM");
            }
        }

        /// <summary>
        /// データの開始位置と終了位置を指定する。
        /// </summary>
        /// <param name="sd">DatabaseのST_DT:開始位置</param>
        /// <param name="tom">TermOfMonthの取りうる値、TERMとCALENDAR</param>
        /// <param name="baseDay">集計開始日。MONTHの場合は、Jan,Feb,Mar,Apr,May,Jun,Jul,Aug,Sep,Oct,Nov,Dec。WEEKの場合は、Sun,Mon,Tue,Wed,Thu,Fri,Sat</param>
        private void SetDate(DateTime sd, int tom, int baseDay)
        {
            _startDate = sd;
            // The end lies 3 milliseconds before the date that BaseDate.CalcNextDate returns for
            // this start, base day and term kind.
            _endDate = BaseDate.CalcNextDate(_startDate, baseDay, tom) - TimeSpan.FromMilliseconds(3);
        }


        /// <summary>
        /// ターム管理テーブルにない場合に使用するコンストラクタ
        /// </summary>
        /// <param name="dt">実行日</param>
        /// <param name="sd">ターム開始日</param>
        /// <param name="tom">TERM or CALENDAR</param>
        /// <param name="day">基準日。ただしTERMの場合は -1 でよい</param>
        public TermDATA(DateTime dt, DateTime sd, int tom, int day)
        {
            TermId = int.MinValue;
            ExeDate = dt;
            // TermId is int.MinValue in this case. The start is truncated to midnight before the
            // end is derived from it.
            SetDate(sd.Date, tom, day);
        }

        /// <summary>
        /// ターム管理テーブルから取得する際に使用するコンストラクタ
        /// </summary>
        /// <param name="id"></param>
        /// <param name="dt"></param>
        /// <param name="sd"></param>
        /// <param name="ed"></param>
        public TermDATA(int id, DateTime dt, DateTime sd, DateTime ed)
        {
            TermId = id;
            ExeDate = dt;
            _startDate = sd;
            // Bounds are kept exactly as read, with no truncation or derivation.
            _endDate = ed;
        }



        public override string ToString()
        {
            return string.Format("TermId={0},StartDate={1},ExeDate={2}",TermId,StartDate,ExeDate);
        }

        public override bool Equals(object obj)
        {
            TermDATA data = obj as TermDATA;
            if (data == null)
            {
                return false;
            }
            if(!this.StartDate.Equals(data.StartDate))
            {
                return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Hashes only StartDate, consistent with Equals.
            return StartDate.GetHashCode();
        }
    }
}
