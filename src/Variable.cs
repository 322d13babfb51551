/*
 * Simulates a process variable whose value is regenerated on a timer. Start creates a
 * System.Timers.Timer whose ticks call GenerateVarValue, which computes the next Value according
 * to the Varway mode string and then raises Refresh. A mode's progress between ticks lives in
 * mbUse and, for the squared and sine modes, in OldValue, so changing Varway or the limits while
 * running continues from that state. System.Timers.Timer raises Elapsed on a thread-pool thread,
 * so Refresh handlers that touch controls must marshal to the UI thread. GenerateVarValue can also
 * be called directly to advance one step.
 */
using System;
using System.Timers;

namespace Zenrolor.Basic
{
    /// <summary>
    /// The timer, the run flag and the Refresh subscribers are excluded from serialization, so a
    /// deserialized Variable is stopped and has no subscribers and no timer until Start is called,
    /// and Stop before then throws and is swallowed.
    /// </summary>
    [Serializable]
    public class Variable
    {
        //自定义事件，用于通知Form刷新界面中的控件
        public delegate void RefreshControlValue(Variable sender);
        /// <summary>
        /// Invoked with the variable itself after each generated value, whatever the mode,
        /// including an unrecognized Varway.
        /// </summary>
        [field: NonSerialized]
        public event RefreshControlValue Refresh;

        
        private string mName;/*变量名称*/
        private string mAddr;/*变量地址*/
        private string mDescription;/*变量描述*/
        private object mValue;/*变量值*/
        private object mOldValue;/*变化前数值*/
        private string mDevice;/*变量设备*/
        private TypeCode mValuetype;/*变量类型*/
        private float mStep;/*变量步长*/
        private string mVarway;/*变量方式*/
        private string mDateStamp;/*变量时标*/
        private float mMinvalue;/*最小值*/
        private float mMaxvalue;/*最大值*/
        private uint mTime;/*扫描频率*/
        private uint counter;/*计数器*/
        /// <summary>
        /// Phase flag shared by the modes: false means the next tick restarts at the starting
        /// value, true means the mode is mid-run.
        /// </summary>
        private bool bUse;/*回环使用*/
        private string _sExpress1;/*表达式1*/
        private string _sExpress2;/*表达式2*/
        private string _sType;/*变量类型*/
        [NonSerialized]
        private System.Timers.Timer mTimer;/*变量计时器*/
        private string _sVbs;/*用户的VBS脚本*/

        [NonSerialized]
        private bool _isRun = false;/*记录计时器是否在运行*/
        public string sExpress1
        {
            get { return _sExpress1; }
            set { _sExpress1 = value; }
        }
        public string sExpress2
        {
            get { return _sExpress2; }
            set { _sExpress2 = value; }
        }
        public string sType
        {
            get { return _sType; }
            set { _sType = value; }
        }
        public string sVbs
        {
            get { return _sVbs; }
            set { _sVbs = value; }
        }
        /// <summary>
        /// Value and OldValue start as boxed int 0 and Valuetype as Empty; Step, the limits and the
        /// timer keep their defaults of zero or null.
        /// </summary>
        public Variable()
        {
            Name = ""; Addr = ""; Description = ""; Device = ""; Varway = "";
            Value = 0; OldValue = 0; Valuetype = TypeCode.Empty; nCounter = 0; MTime = 0; _sExpress1 = ""; _sExpress2 = ""; _sType = ""; mbUse = false; _sVbs = "";
        }

        /// <summary>
        /// 循环使用标志
        /// </summary>
        public bool mbUse
        {
            get { return bUse; }
            set { bUse = value; }
        }

        /// <summary>
        /// 停止定时器(中途频率改变)
        /// </summary>
        public void Stop()
        {
            try
            {
                mTimer.Stop();
                _isRun = false;
                mTimer.Elapsed -= new ElapsedEventHandler(mTimer_Elapsed);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 启动定时器(启动时传入频率)
        /// </summary>
        public void Start(uint ntime)
        {
            if (_isRun)
            {
                Stop();
            }

            // A fresh timer is created on every start. Intervals under 10 ms are raised to 10, so
            // Start(0) ticks every 10 ms.
            mTimer = new System.Timers.Timer();
            if (ntime < 10)
                ntime = 10;
            mTimer.Interval = ntime;
            // Stop removes this same handler. The timer's AutoReset stays at its default, so ticks
            // repeat until stopped.
            mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
            mTimer.Start();
            _isRun = true;
        }

        /// <summary>
        /// 定时器执行事件，根据变量属性生成变量值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            GenerateVarValue();
        }

        /// <summary>
        /// 根据变量的属性生成变量值
        /// </summary>
        public void GenerateVarValue()
        {
            // An exception in any mode propagates past the empty finally, and Refresh is then not
            // raised for that tick.
            try
            {
                DateTime time = DateTime.Now;
                // Stamped on every tick, formatted with the current culture's date and time
                // pattern.
                DateStamp = time.ToString();//把定时时间设定到时标
                switch (Varway)
                {
                    // Ramp and reset: with Minvalue 0, Maxvalue 10 and Step 4, the ticks give 0,
                    // 4, 8, then 12 clamped to 10, and the following tick starts again at 0.
                    case "循环变化":
                        if (!mbUse)
                        {
                            Value = Minvalue;
                            mbUse = true;
                        }
                        else
                        {
                            // Convert.ToSingle accepts the boxed int 0 from the constructor as
                            // well as the boxed float stored by earlier ticks.
                            Value = Convert.ToSingle(Value) + Step;
                            if (Convert.ToSingle(Value) >= Maxvalue)
                            {
                                Value = Maxvalue;
                                mbUse = false;
                            }
                        }
                        break;
                    // Ramp once: like the previous mode, but mbUse is never cleared, so after
                    // reaching Maxvalue the value is clamped there again on every tick.
                    case "正向一周":
                        Valuetype = TypeCode.Single;
                        if (!mbUse)
                        {
                            Value = Minvalue;
                            mbUse = true;
                        }
                        else
                        {
                            Value = Convert.ToSingle(Value) + Step;
                            if (Convert.ToSingle(Value) >= Maxvalue)
                            {
                                Value = Maxvalue;
                            }
                        }
                        break;
                    // Alternates boxed int 0 and 1 on successive ticks, starting with 0.
                    case "BOOL变化":
                        if (!mbUse)
                        {
                            Value = 0;
                            mbUse = true;
                        }
                        else
                        {
                            Value = 1;
                            mbUse = false;
                        }
                        break;
                    // OldValue carries x and Value gets x squared. The first tick only sets x to
                    // Minvalue and leaves Value unchanged. With Minvalue 1, Step 1 and Maxvalue 3,
                    // the next ticks give 4 and 9, x is clamped to 3, and the cycle restarts at x
                    // = 1.
                    case "X^2变化":
                        Valuetype = TypeCode.Single;
                        if (!mbUse)
                        {
                            mOldValue = Minvalue;
                            mbUse = true;
                        }
                        else
                        {
                            mOldValue = Convert.ToSingle(mOldValue) + Step;
                            Value = Convert.ToSingle(mOldValue) * Convert.ToSingle(mOldValue);
                            if (Convert.ToSingle(mOldValue) >= Maxvalue)
                            {
                                mOldValue = Maxvalue;
                                mbUse = false;
                            }
                        }
                        break;
                    // Uses the same stepping as the squared mode, with Value = sin(x) in radians.
                    // Math.Sin returns a double, so Value holds a boxed double here.
                    case "SIN变化":
                        Valuetype = TypeCode.Single;
                        if (!mbUse)
                        {
                            mOldValue = Minvalue;
                            mbUse = true;
                        }
                        else
                        {
                            mOldValue = Convert.ToSingle(mOldValue) + Step;
                            Value = Math.Sin(Convert.ToSingle(mOldValue));
                            if (Convert.ToSingle(mOldValue) >= Maxvalue)
                            {
                                mOldValue = Maxvalue;
                                mbUse = false;
                            }
                        }
                        break;
                    // Maxvalue is rounded to an int, and Value is drawn from 0 up to one less than
                    // it, so Maxvalue 10 gives 0 to 9. A rounded maximum of 0 gives 0, and a
                    // negative one throws.
                    case "随机变化":
                        Value = new Random().Next(Convert.ToInt32(Maxvalue));
                        Valuetype = TypeCode.UInt32;
                        break;
                    // Only the type is set; Value is not changed by this mode.
                    case "中间变量":
                        Valuetype = TypeCode.Single;
                        break;
                }
                if (Refresh != null)
                {
                    Refresh(this);
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// 计数变量
        /// </summary>
        public UInt32 nCounter
        {
            get { return counter; }
            set { counter = value; }
        }

        /// <summary>
        /// 执行周期
        /// </summary>
        public UInt32 MTime
        {
            get { return mTime; }
            set { mTime = value; }
        }

        #region
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// 变量地址
        /// </summary>
        public string Addr
        {
            get { return mAddr; }
            set { mAddr = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        /// <summary>
        /// 当前值
        /// </summary>
        public Object Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
            }
        }

        /// <summary>
        /// 变化前数值
        /// </summary>
        public Object OldValue
        {
            get { return mOldValue; }
            set { mOldValue = value; }
        }
        /// <summary>
        /// 变量所在设备
        /// </summary>
        public string Device
        {
            get { return mDevice; }
            set { mDevice = value; }
        }

        /// <summary>
        /// 变量类型
        /// </summary>
        public TypeCode Valuetype
        {
            get { return mValuetype; }
            set { mValuetype = value; }
        }

        /// <summary>
        /// 步长
        /// </summary>
        public float Step
        {
            get { return mStep; }
            set { mStep = value; }
        }

        /// <summary>
        /// 变量变化方式
        /// </summary>
        public string Varway
        {
            get { return mVarway; }
            set { mVarway = value; }
        }

        /// <summary>
        /// 变量时标
        /// </summary>
        public string DateStamp
        {
            get { return mDateStamp; }
            set { mDateStamp = value; }
        }

        /// <summary>
        /// 变量最小值
        /// </summary>
        public float Minvalue
        {
            get { return mMinvalue; }
            set { mMinvalue = value; }
        }

        /// <summary>
        /// 变量最大值
        /// </summary>
        public float Maxvalue
        {
            get { return mMaxvalue; }
            set { mMaxvalue = value; }
        }
        #endregion
        /// <summary>
        /// 只读属性，定时器是否启动
        /// </summary>
        public bool IsRun
        {
            get
            {
                // True between Start and the next Stop.
                return _isRun;
            }
        }
    }

}
