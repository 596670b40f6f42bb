namespace ILOG.Views.Gantt
{
  using System;
  using System.ComponentModel;
  using System.Globalization;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel.Design.Serialization;

  /// <displayname>Work Calendar</displayname>
  [Description("Enables to store working and non working times for a project, activity or resource."),
     DesignerSerializer(
        "ILOG.Views.Gantt.Windows.Forms.Design.WorkCalendarSerializer, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340",
        typeof(CodeDomSerializer)),
     TypeConverter(
        "ILOG.Views.Gantt.Windows.Forms.Design.CalendarTypeConverter, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340"),
     Designer(
        "ILOG.Views.Gantt.Windows.Forms.Design.WorkCalendarDesigner, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340",
        typeof(System.ComponentModel.Design.IDesigner))]
  public class WorkCalendar :
     MarshalByValueComponent,
     ICloneable,
     ISupportInitialize
  {
    private static readonly Object CalendarChangedKey = new Object();
    private static readonly Object CalendarNameChangedKey = new Object();
    internal static readonly long OneDay = TimeSpan.FromDays(1).Ticks;

    private string _name;  
    private List<Period> _periods;
    internal Calendar _calendar;
    private WorkingDay[]   _workingDays;
    private WorkCalendar   _baseCalendar;
    private ArrayList _subCalendars;
    private bool _disableevents = false;
    private bool _initializing=false;

    /// <summary>
    /// Standard Working calendar
    /// </summary>
    public static readonly WorkCalendar Standard = CreateStandard();
    /// <summary>
    /// Working Calendar 24 hours per day
    /// </summary>
    public static readonly WorkCalendar TwentyFourHours = Create24Hours();
    /// <summary>
    /// Night Shift working calendar.
    /// </summary>
    public static readonly WorkCalendar NightShift = CreateNightShift();

    /// <summary>
    /// Constructs a work calendar
    /// </summary>
    /// <param name="name">work calendar name</param>
    public WorkCalendar(string name)
      : this(name, Standard)
    {
    }

    /// <summary>
    /// Constructs an empty named work calendar
    /// </summary>
    public WorkCalendar() : this("Default", Standard)
    {
    }

    /// <summary>
    /// Constructs an empty named work calendar
    /// </summary>
    /// <param name="name">work calendar name</param>
    /// <param name="baseCalendar">work calendar based on</param>
    public WorkCalendar(string name, WorkCalendar baseCalendar)
    {
      // Check that the base calendar is a base one
      if(baseCalendar != null && !baseCalendar.IsBaseCalendar)
      {
        throw new ArgumentException("specified base calendar is not a base calendar");
      }
      
      _name = name;
      _periods = new List<Period>(2);
      _calendar = CultureInfo.CurrentCulture.Calendar;
      _workingDays   = new WorkingDay[7];
      _baseCalendar  = baseCalendar;
      if(_baseCalendar != null)
      {
        _baseCalendar.AddSubcalendar(this);
      }
      if(IsBaseCalendar)
      {
        //Create default 7 working days
        //We don't inherit any period
        for(int i=0; i<7; i++)
        {
          DayOfWeek dow = (DayOfWeek)i;
          _workingDays[i] = CreateDefaultWorkingDay(this, dow);
          _workingDays[i].Standard = true;
        }
      }
      else
      {
        //We inherit the working days and all the periods
        InheritBasePeriods();
      }
      
    }
    
    /// <summary>
    /// Begin the initialization of the calendar.
    /// This method is used internally when setting the calendar properties
    /// BaseCalendar and Periods
    /// </summary>
    public void BeginInit()
    {
      _initializing = true;
    }

    /// <summary>
    /// End the initialization of the calendar.
    /// This method is used internally when setting the calendar properties
    /// BaseCalendar and Periods.
    /// </summary>
    public void EndInit()
    {
      _initializing = false;
    }

    /// <summary>
    /// Value indicating whether the calendar is one of the predefined calendar
    /// <see cref="WorkCalendar.Standard"/>, <see cref="WorkCalendar.TwentyFourHours"/>,
    /// <see cref="WorkCalendar.NightShift"/>
    /// </summary>
    [Browsable(false), 
      DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsPredefinedCalendar 
    {
      get { return this == Standard || this == TwentyFourHours || this == NightShift; }
    }

    /// <summary>
    /// Duplicate the specified calendar.
    /// </summary>
    /// <param name="cal">the calendar to copy</param>
    public void CopyFrom(WorkCalendar cal)
    {
      AssertNotReadOnly();
      for(int i=0; i<7; i++)
      {
        WorkingDay wd = cal._workingDays[i];
        _workingDays[i] = wd !=  null ? (WorkingDay)wd.Clone() : null;
      }
      Periods.Clear();
      foreach(Period p in cal.Periods)
      {
        Periods.Add(p.Clone() as Period);
      }
      if(cal.BaseCalendar != BaseCalendar)
      {
        if(_baseCalendar != null)
        {
          _baseCalendar.RemoveSubcalendar(this);
        }
        else
        {
          // As the BaseCalendar setter does, the sub calendars go back to the standard calendar
          ResetSubcalendars();
        }
        _baseCalendar = cal.BaseCalendar;
        if(_baseCalendar != null)
        {
          _baseCalendar.AddSubcalendar(this);
          //We inherit the periods of the new base calendar
          InheritBasePeriods();
        }
      }
      this.OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Dispose the resources used by this calendar.
    /// If this calendar is a base calendar, all the sub calendars are set back to the
    /// standard calendar
    /// </summary>
    /// <param name="disposing">disposing value</param>
    protected override void Dispose(bool disposing)
    {
      if(disposing && _subCalendars!=null)
      {
        //Put back all the subcalendars to the standard time
        WeakReference[] refs = (WeakReference[])_subCalendars.ToArray(typeof(WeakReference));
        foreach(WeakReference wr in refs)
        {
          WorkCalendar wc = (WorkCalendar)wr.Target;
          if(wc != null)
          {
            wc.BaseCalendar = Standard;
          }
        }
      }

      base.Dispose(disposing);
    }
    
    /// <summary>
    /// Clone the calendar
    /// </summary>
    /// <returns>a clone instance of this calendar</returns>
    public object Clone()
    { 
      WorkCalendar clone   = new WorkCalendar(CalendarName, BaseCalendar);
      clone._periods = new List<Period>(Periods.Count);
      foreach(Period p in Periods)
      {
        clone.Periods.Add(p.Clone() as Period);
      }
      // No deep clone, but that doesn't matter since working days are read-only.
      clone._workingDays = (WorkingDay[])_workingDays.Clone();
      for(int i=0; i<7; i++)
      {
        // Overwrite with a deep clone for base calendars.
        if(_workingDays[i] != null) 
        {
          clone._workingDays[i] = (WorkingDay)_workingDays[i].Clone();
        }
      }
      
      return clone;
    }

    /// <summary>
    /// Occurs when the calendar has changed
    /// </summary>
    [Description("Occurs when the calendar has changed.")]
    public event System.EventHandler Changed
    {
      add
      {
        if(!IsPredefinedCalendar)
        {
          Events.AddHandler(CalendarChangedKey, value);
        }
      }
      remove
      {
        if(!IsPredefinedCalendar)
        {
          Events.RemoveHandler(CalendarChangedKey, value);
        }
      }
    }

    /// <summary>
    /// Trigger the <see cref="WorkCalendar.Changed"/> event
    /// </summary>
    /// <param name="e">event arguments</param>
    public virtual void OnChanged(EventArgs e)
    {
      if(!_disableevents)
      {
        if(_subCalendars!=null)
        {
          WeakReference[] weakrefs = new WeakReference[_subCalendars.Count];
          _subCalendars.CopyTo(weakrefs);
          
          foreach(WeakReference wr in weakrefs)
          {
            WorkCalendar subCalendar = (WorkCalendar)wr.Target;
            if(subCalendar!=null)
            {
              subCalendar.OnBaseCalendarChanged();
            }
            else
            {
              _subCalendars.Remove(wr);
            }
          }
        }
        FireEvent(CalendarChangedKey, e);
      }
    }

    private void FireEvent(object key, EventArgs e)
    {
      EventHandler h = (EventHandler)Events[key];
      if (h != null)
      {
        h(this, e);
      }
    }

    /// <summary>
    /// Occurs when the <see cref="WorkCalendar.CalendarName"/> property changes
    /// </summary>
    [Category("Property Changed"), Description("Occurs when the CalendarName property has changed on the calendar.")]
    public event System.EventHandler CalendarNameChanged
    {
      add
      {
        if(!IsPredefinedCalendar)
        {
          Events.AddHandler(CalendarNameChangedKey, value);
        }
      }
      remove
      {
        if(!IsPredefinedCalendar)
        {
          Events.RemoveHandler(CalendarNameChangedKey, value);
        }
      }
    }    
        
    /// <summary>
    /// Work calendar name
    /// </summary>
    [DefaultValue("Default"), 
      Category("Data"),
      Description("The name of the calendar")]
    public string CalendarName
    {
      get { return _name==null?string.Empty:_name;  }
      
      set 
      {
        AssertNotReadOnly();
        if(_name != value)
        {
          _name = value;
          OnCalendarNameChanged(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Trigger the <see cref="WorkCalendar.CalendarNameChanged"/> event
    /// </summary>
    /// <param name="sender">object that triggers the event</param>
    /// <param name="e">event arguments</param>
    public virtual void OnCalendarNameChanged(object sender, EventArgs e)
    {
      FireEvent(CalendarNameChangedKey, e);
    }

    /// <summary>
    /// Return the work calendar name
    /// </summary>
    /// <returns>the calendar name</returns>
    public override string ToString()
    {
      return IsBaseCalendar ? CalendarName : CalendarName+" based on "+BaseCalendar.CalendarName;
    }
  
    /// <summary>
    /// Value indicating whether the calendar is a base calendar
    /// </summary>
    [Browsable(false)]
    public bool IsBaseCalendar
    {
      get { return _baseCalendar==null; }
    }

    /// <summary>
    /// Base calendar on which this calendar is based
    /// </summary>
    [Category("Data"),
      TypeConverter(
         "ILOG.Views.Gantt.Windows.Forms.Design.BaseCalendarReferenceConverter, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340"),
      Description("The base calendar from which this calendar inherits its description")]
    public WorkCalendar BaseCalendar
    {
      get { return _baseCalendar; }
      set
      {
        AssertNotReadOnly();
        // Check that is not a cyclic dependency
        if(value!=null && (value==this))
        {
          throw new ArgumentException("The base calendar cannot be this calendar");
        }
        // if not null check that it's a base calendar
        if(value!=null && !value.IsBaseCalendar)
        {
          if(value._initializing)
          {
            // base calendar not deserialized yet.
            value.BaseCalendar = null;
          }
          else
          {
            throw new ArgumentException("The calendar is not a base calendar");
          }
        }
        if(value!=BaseCalendar)
        {
          if(IsBaseCalendar)
          {
            ResetSubcalendars();
                      
            //The base calendar becomes a non base calendar
            //Compare the working days and periods
            //Set the standard flag to inherit them from now
            //this base calendar
            for(int i=0; i<7; i++)
            {
              WorkingDay wd = _workingDays[i];
              if (wd.Equals(value._workingDays[i]))
              {
                _workingDays[i] = null;
              } 
              else if (this.IsStandard((DayOfWeek)i))
              {
                // Inherit working day if has standard working times.
                _workingDays[i] = null;
              }
              else
              {
                _workingDays[i].Standard = false;
              }
            }
            foreach(Period p in _periods)
            {
              // No periods of a sub calendar is standard since they inherit all from the new base calendar
              p.Standard=false;
            }
            _baseCalendar = value;
            _baseCalendar.AddSubcalendar(this);
            InheritBasePeriods();
          }
          else
          {
            //Get rid of the old base calendar
            _baseCalendar.RemoveSubcalendar(this);
            if (value == null)
            {
              for(int day = 0; day <7; day++)
              {
                WorkingDay wd= _workingDays[day];
                if(wd == null)
                {
                  _workingDays[day] = CreateDefaultWorkingDay(this, (DayOfWeek)day);
                }
                _workingDays[day].Standard = true;
              }
              Period[] tmp = new Period[_periods.Count];
              _periods.CopyTo(tmp);
              foreach(Period p in tmp)
              {
                // Remove all the periods that are considered as standard
                // since this is not a base calendar anymore
                if(p.Standard)
                {
                  _periods.Remove(p);
                }
              }
              _baseCalendar = null;
            }
            else
            {
              //Set a new calendar base
              _baseCalendar = value;
              _baseCalendar.AddSubcalendar(this);
              InheritBasePeriods();  
            }
          }
          OnChanged(EventArgs.Empty);
        }         
      }
    }

    private bool ShouldSerializeBaseCalendar()
    {
      return (BaseCalendar!=WorkCalendar.Standard);
    }

    private void ResetBaseCalendar()
    {
      BaseCalendar = WorkCalendar.Standard;
    }

    private void RemoveSubcalendar(WorkCalendar cal)
    {
      if(!IsPredefinedCalendar && _subCalendars!=null)
      {
        foreach(WeakReference wr in _subCalendars)
        {
          if(wr.Target == cal)
          {
            _subCalendars.Remove(wr);
            break;
          }
        }
      }
    }

    private void ResetSubcalendars()
    {
      // Set all the subcalendars with a standard calendar
      if(_subCalendars!=null)
      {
        WeakReference[] refs = (WeakReference[])_subCalendars.ToArray(typeof(WeakReference));
        _subCalendars.Clear();
        foreach(WeakReference wr in refs)
        {
          WorkCalendar wc = (WorkCalendar)wr.Target;
          if(wc != null)
          {
            wc.BaseCalendar = Standard;
          }
        }
      }
    }

    private void AddSubcalendar(WorkCalendar cal)
    {
      if(!IsPredefinedCalendar)
      {
        if(_subCalendars==null)
        {
          _subCalendars = new ArrayList();
        }
        _subCalendars.Add(new WeakReference(cal));
      }
    }

    /// <summary>
    /// List of modified periods
    /// </summary>
    private IList<Period> Periods
    {
      get
      {
        return _periods;
      }
    }

    /// <summary>
    /// Return an array of working times
    /// Usefull to generate the code.
    /// <earlyenabled=false/>
    /// </summary>
    /// <returns>an array of working times</returns>
    public WorkingPeriod[] GetPeriods()
    {
      List<WorkingPeriod> tmp = new List<WorkingPeriod>();
      foreach(Period p in _periods)
      {
        if(!p.Standard)
        {
          tmp.Add(new WorkingPeriod(p.StartDate, p.EndDate, p.IsWorking, p.GetWorkingTimes()));
        }
      }
      return tmp.ToArray();
    }
    
    /// <summary>
    /// Return the default working day
    /// </summary>
    internal static WorkingDay CreateDefaultWorkingDay(WorkCalendar cal, DayOfWeek d)
    {
      // Create default working day
      bool isWorking = (d != DayOfWeek.Saturday && d!=DayOfWeek.Sunday);
      return new WorkingDay(cal, isWorking, d);
    }

    /// <summary>
    /// Create the standard working calendar
    /// </summary>
    private static WorkCalendar CreateStandard()
    {
      return new WorkCalendar("Standard", null);
    }

    /// <summary>
    /// Create the 24 hours working calendar
    /// </summary>
    private static WorkCalendar Create24Hours()
    {
      WorkCalendar cal = new WorkCalendar("24 Hours", null);
      WorkingTime[] times = new WorkingTime[]
        {
          // Working days from 0:00 to 24:00
          new WorkingTime(new TimeSpan(0), TimeSpan.FromHours(24))
        };
      for(int day=0; day<7; day++)
      {
        cal.SetWorkingTimes((DayOfWeek)day, times);
      }
      return cal;
    }

    /// <summary>
    /// Create the night time working calendar
    /// </summary>
    private static WorkCalendar CreateNightShift()
    {
      WorkCalendar cal = new WorkCalendar("Night Shift", null);
      // Set sunday to non working
      cal.SetNonWorking(DayOfWeek.Sunday);
      
      WorkingTime[] times = new WorkingTime[]
        {
          // On monday work from 23:00 to 24:00
          new WorkingTime(TimeSpan.FromHours(23), TimeSpan.FromHours(24))
        };
      // Monday works from 23:00 to 24:00
      cal.SetWorkingTimes(DayOfWeek.Monday, times);

      times = new WorkingTime[]
        {
          // The tuesday - friday
          // working periods are 0:00-3:00, 4:00-8:00 and 23:00-24:00  
          new WorkingTime(new TimeSpan(0), TimeSpan.FromHours(3)),
          new WorkingTime(TimeSpan.FromHours(4), TimeSpan.FromHours(8)),
          new WorkingTime(TimeSpan.FromHours(23), TimeSpan.FromHours(24)),
        };
      // Set working times to the Tuesday, wednesday, thurday and friday
      cal.SetWorkingTimes(DayOfWeek.Tuesday, times);
      cal.SetWorkingTimes(DayOfWeek.Wednesday, times);
      cal.SetWorkingTimes(DayOfWeek.Thursday, times);
      cal.SetWorkingTimes(DayOfWeek.Friday, times);
      
      times = new WorkingTime[]
        {
          // Saturday from 0:00 to 3:00 and from 4:00 to 8:00
          new WorkingTime(new TimeSpan(0), TimeSpan.FromHours(3)),
          new WorkingTime(TimeSpan.FromHours(4), TimeSpan.FromHours(8)),
        };

      // Set working days for saturday
      cal.SetWorkingTimes(DayOfWeek.Saturday, times);
      return cal;
    }
    
    #region Methods and behaviour
    
    /// <summary>
    /// Return the time ellapsed between 2 dates following the work calendar
    /// </summary>
    /// <param name="t1">the time to start</param>
    /// <param name="t2">the end time</param>
    /// <returns>the time between t1 and t2</returns>
    public TimeSpan WorkBetween(DateTime t1, DateTime t2)
    {
      // Check that t1 < t2
      bool sign = false;
      if(t2 < t1)
      {
        DateTime tmp = t1;
        t1 = t2;
        t2 = tmp;
        sign = true;
      }
      
      //Check if the 2 dates are equal
      if(t1 == t2)
      {
        return TimeSpan.Zero;
      }
      
      // If in the same day
      if(t1.Date == t2.Date)
      {
        CalendarPeriod dow = GetCalendarPeriod(t1.Date);
        if(!dow.IsWorking)
        {
          return TimeSpan.Zero;
        }
        else
        {
          long ret = dow.WorkBetweenHours(t1, t2);
          return TimeSpan.FromTicks( sign? -ret : ret);
        }
      }
      
      // They are in different days
      long work = 0;

      //Compute the starting day and ending date 
      t1 = NextWorkingTime(t1);
      t2 = PreviousWorkingTime(t2);
      if(t1 >= t2) 
      {
        return TimeSpan.Zero;
      }
      
      while(true)
      {
        Period p = NextPeriod(t1);
        if (p == null)
        {
          break;
        }
        
        if(t2.Date < p.StartDate)
        {
          work += StandardWorkBetween(t1, t2);
          t1 = t2;
          break;
        }
        else
        {
          if(t1 < p.StartDate)
          {
            work += StandardWorkBetween(t1, p.StartDate);
            t1 = p.StartDate;
          }
          
          if(t2.Date <= p.EndDate)
          {
            work+= p.WorkBetween(t1, t2);
            t1 = t2;
            break;
          }
          else
          {
            work+= p.WorkBetween(t1, p.EndDate.AddDays(1));
            t1 = p.EndDate.AddDays(1);
          }
        }
      }
      work += StandardWorkBetween(t1, t2);

      return TimeSpan.FromTicks( sign? -work : work);
    }
    
    /// <summary>
    /// Compute the work between two times
    /// </summary>
    private long StandardWorkBetween(DateTime t1, DateTime t2)
    {   
      if(t1 > t2) 
      {
        throw new ArgumentException();
      }
      else if(t1 == t2) 
      {
        return 0L;
      }
      
      // Start and end days                
      long work;
      WorkingDay wd = GetWorkingDay(t1);
      DateTime startDay = t1.Date;
      DateTime endDay = t2.Date;
      
      // If the 2 dates are in the same day or if t2 is equal to 0:00 the day after the start day
      DateTime nextDay = startDay.AddDays(1);
      if(t1.Date == t2.Date || t2 == nextDay)
      {
        work = wd.WorkBetween(t1, t2);
      }
      else
      {
        // Otherwise
        // add time to run for start day 
        work = wd.WorkBetween(t1, nextDay);
        DateTime tmp = nextDay;
        // Use the number of work in one week
        int numberOfDay = endDay.Date-tmp.Date ==TimeSpan.Zero ? 0: (endDay.Date - tmp.Date).Days;
        int numberofweeks = numberOfDay/7;
        work += numberofweeks*WorkInOneWeek;
        tmp = tmp.AddDays(numberofweeks*7);
        while(tmp < endDay)
        {
          // Add time to work for days
          nextDay = tmp.AddDays(1);
          wd      = GetWorkingDay(tmp);
          work   += wd.WorkBetween(tmp, nextDay);
          tmp     = nextDay;
        }
        if(t2 > tmp)
        {
          wd    = GetWorkingDay(tmp);
          work += wd.WorkBetween(tmp, t2);
        }
      }
      return work;
    }

    /// <summary>
    /// Return the number of work in one week
    /// </summary>
    /// <returns>the number of work in one week</returns>
    private long WorkInOneWeek
    {
      get
      {
        long work = 0;
        for(int i=0; i<7; i++)
        {
          work += GetWorkingDay((DayOfWeek)i).WorkInOneDay;
        }
        return work;
      }
    }

    /// <summary>
    /// Return the next period 
    /// The period returned can have the time t into the boundaries but the time 
    /// can be non working
    /// </summary>
    /// <param name="t">the starting time</param>
    /// <returns>the next period of the specified time t</returns>
    private  Period NextPeriod(DateTime t)
    {
      if(_periods.Count ==0)
      {
        return null;
      }
      DateTime day = t.Date;
      foreach(Period p in _periods)
      {
        if(day <= p.EndDate)
        {
          return p;
        }
      }
      return null;
    }

    /// <summary>
    /// Return the previous period 
    /// The period returned can have the time t into the boundaries but the time 
    /// can be non working
    /// </summary>
    /// <param name="t">the starting time</param>
    /// <returns>the previous period of the specified time t</returns>
    private Period PreviousPeriod(DateTime t)
    {
      int nbPeriods = _periods.Count;
      if(nbPeriods ==0)
      {
        return null;
      }
      DateTime day = t.Date;
      
      for(int index = nbPeriods-1; index >= 0; index--)
      {
        Period p = _periods[index];
        if(day > p.StartDate)
        {
          return p;
        }
      }
      return null;
    }

    /// <summary>
    /// Remove the work time from the specified start time
    /// </summary>
    /// <remarks>
    /// "time" is considered to be a valid working time that is , isWorkingTime(time) is true 
    /// <code>
    /// If not cal.isWorkingTime(time) {
    ///     time = PreviousWorkingTime(time);
    /// }
    /// </code>
    /// <example>
    /// Remove 12 hours from 10 / 1999 06:00 by default (i.e work from 08:00 to 12:00 and 13:30 to 17:30)<br/>
    /// The result would be 09 / 10 / 1999 06:00
    /// </example>
    /// </remarks>
    /// <param name="time">the time to start</param>
    /// <param name="work">the work to remove</param>
    /// <returns>the date at which the workTime will end</returns>
    public DateTime Remove(DateTime time, TimeSpan work)
    {
      try
      {
        long remainingWork = work.Ticks;
        if(remainingWork <= 0)
        {
          return time;
        }
        while(remainingWork != 0)
        {
          // Get the previous working time
          time = PreviousWorkingTime(time);
          if(!HasPreviousWorkingTime(time))
          {
            // Stop if the dates are already hit
            return time;
          }
          // Try to find a period that contains the specified time
          Period p = GetPeriodBackWard(time);
          if(p != null)
          {
            // Deduce the work from the period
            time = p.Remove(time, ref remainingWork);
          }
          else
          {
            // No calendar period containing this time
            // Try to find a previous modified period that ends before this
            // time is yet a period that contains the previous
            // working time
            p = PreviousPeriod(time);
                        
            long tmpwork = remainingWork;
            // Substract to remaining work the work done between
            // the end of the previous period and time.
            if(p!=null)
            {
              // If time is not the next day after end of previous period
              // compute the work and substract it to remaining work
              long standardWork = StandardWorkBetween(p.EndDate.AddDays(1), time);
              tmpwork = Math.Min(remainingWork, standardWork);
            }
            remainingWork -= tmpwork;
            
            // Substract the number of work time each week
            //
            // Compute the number of work obtain by working times
            long weekWork = WorkInOneWeek;
            // substract the work week by week
            if(tmpwork >= weekWork)
            {
              long count = tmpwork/weekWork;
              if((tmpwork%weekWork) ==0)
              {
                count--;
              }
              time = time.AddDays(-7*count);
              tmpwork-=count*weekWork;
            }
            // substract the work date after date
            while((tmpwork !=0) && 
              (time != DateTime.MinValue))
            {
              time = PreviousWorkingTime(time);
              // Get working day
              WorkingDay wd = GetWorkingDayBackward(time);
              time = wd.Remove(time, ref tmpwork);
            }
          }
        }
        return time;
      }
      catch(Exception) { return DateTime.MinValue;}
    }

    /// <summary>
    /// Add the specified work to the specified time
    /// </summary>
    /// <remarks>
    /// "time" is considered to be a valid working time that is , isWorkingTime(time) is true 
    /// <code>
    /// If not cal.isWorkingTime(time) {
    ///     time = PreviousWorkingTime(time);
    /// }
    /// </code>
    /// <example>
    /// Add 12 hours to 13 / 10 / 1999 at 06:00 by default (i.e work from 08:00 to 12:00 and 13:30 to 17:30)<br/>
    /// the result would equal 14 / 10 / 1999 at 13:30<pb/>
    /// </example>
    /// </remarks>
    /// <param name="time">the time to start</param>
    /// <param name="work">the work to add</param>
    /// <returns>the date at which the work will end</returns>
    public DateTime Add(DateTime time, TimeSpan work)
    {
      try
      {
        long remainingWork = work.Ticks;
        if(remainingWork <= 0)
        {
          return time;
        }
        while(remainingWork != 0)
        {
          // Move to the next working time
          time = NextWorkingTime(time);
          if(!HasNextWorkingTime(time))
          {
            return time;
          }
          // find out if there is an existing period matching the time
          Period p = GetPeriod(time);
          if(p != null) 
          {
            time = p.Add(time, ref remainingWork);
          }
          else
          {
            // Find out the next period that follows the time : 
            // either a period starts after the time or that time is in one of the week days
            p = NextPeriod(time);
            long tmpwork = remainingWork;
            // Found out how many work to substract before reaching the next period
            if(p != null)
            {
              long standardWork = StandardWorkBetween(time, p.StartDate);
              tmpwork=Math.Min(remainingWork, standardWork);
            }
            remainingWork -= tmpwork;
            // Substract the number of work time each week
            long weekWork = WorkInOneWeek;
            if(weekWork != 0 && tmpwork >= weekWork)
            {
              long count = tmpwork/weekWork;
              if((tmpwork%weekWork) ==0)
              {
                count--;
              }
              time = time.AddDays(7*count);
              tmpwork-=count*weekWork;
            }
            // substract the work date after date
            while(tmpwork != 0)
            {
              time = NextWorkingTime(time);
              WorkingDay wd = GetWorkingDay(time);
              time = wd.Add(time, ref tmpwork);
            }
          }
        }
        return time;
      }
      catch(Exception) { return DateTime.MaxValue;}
    }
                   
    /// <summary>
    /// Return the first working time preceeding the specified time.
    /// </summary>
    /// <exception cref="ArgumentException">When the cal has no day working</exception>
    /// <param name="time">the time to start</param>
    /// <returns>the first working time preceeding the specified time.</returns>
    public DateTime PreviousWorkingTime(DateTime time)
    {
      try
      {
        if(!HasPreviousWorkingTime(time))
        {
          return time;
        }
        bool working;
        while(true)
        {
          Period p = GetPeriodBackWard(time);
          if(p != null)
          {
            if(p.IsWorking)
            {
              time = p.PreviousWorkingTimeFromWT(time, out working);
              if(working)
              {
                return time;
              }
            }
            else
            {
              time = p.StartDate;
            }
          }
          else
          {
            // If there is no calendar period for the specified time
            // Find out a working or non working time from the modified working days
            WorkingDay wd = GetWorkingDayBackward(time);
            if(wd.IsWorking)
            {
              time = wd.PreviousWorkingTimeFromWT(time, out working);
              if(working)
              {
                return time;
              }
            }
            else
            {
              // Goto Monday, Tuesday, etc
              if(time == time.Date)
              {
                time = time.AddDays(-1);
              }
              else
              {
                time = time.Date;
              }
            }
          }
        }
      }
      catch(Exception) 
      {
        return DateTime.MinValue;
      }
    }

    /// <summary>
    /// Return the first working time following the specified time.
    /// </summary>
    /// <exception cref="ArgumentException">When the cal has no day working</exception>
    /// <param name="time">the time to start</param>
    /// <returns>the first working time following the specified time.</returns>
    public DateTime NextWorkingTime(DateTime time)
    {
      try
      {
        if(!HasNextWorkingTime(time))
        {
          return time;
        }
        bool working;
        // Find the next working time with modified calendar periods
        // See GetPeriod to see the matching calendar period method
        if(_periods.Count ==0)
        {
          while(true)
          {
            WorkingDay wd = GetWorkingDay(time.DayOfWeek);
            if(wd.IsWorking)
            {
              time = wd.NextWorkingTimeFromWT(time, out working);
              if(working)
              {
                return time;
              }
            }
            else
            {
              time = time.Date.AddDays(1);
            }
          }
        }
        while(true)
        {
          Period p = GetPeriod(time);
          if(p != null)
          {
            // Non working 
            if(p.IsWorking)
            {
              time = p.NextWorkingTimeFromWT(time, out working);
              if(working)
              {
                return time;
              }
            }
            else
            {
              // Goto Monday, Tuesday, etc
              time = p.EndDate.AddDays(1);
            }
          }
          else
          {
            // If there is no calendar period for the specified time
            // Find out a working or non working time from the modified working days
            WorkingDay wd = GetWorkingDay(time.DayOfWeek);
            if(wd.IsWorking)
            {
              time = wd.NextWorkingTimeFromWT(time, out working);
              if(working)
              {
                return time;
              }
            }
            else
            {
              // Goto Monday, Tuesday, etc
              time = time.Date.AddDays(1);
            }
          }
        }   
      }
      catch
      {
        return DateTime.MaxValue;
      }
    }

    /// <summary>
    /// Value indicating whether there is a working time following the specified time.
    /// </summary>
    /// <param name="time">the time to start</param>
    /// <returns>true if a working time follows the specified time</returns>
    public bool HasNextWorkingTime(DateTime time)
    {
      try
      {
        // A working day of the week always gives a next working time
        for(int i=0; i<7; i++)
        {
          if(GetWorkingDay((DayOfWeek)i).IsWorking)
          {
            return true;
          }
        }
        for(int index=_periods.Count-1; index>=0; index--)
        {
          Period p = _periods[index];
          DateTime day = time.Date;
          if(day <= p.EndDate && p.IsWorking)
          {
            if(day < p.EndDate)
            {
              return true;
            }
            long ticks = (time - day).Ticks;
            int nbTimes = p.WorkingTimes.Count;
            for(int j=nbTimes-1; j>=0; j--)
            {
              WorkingTime wt = p.WorkingTimes[j];
              if(ticks < wt._endTime)
              {
                return true;
              }
            }
            return false;
          }
        }
        return false;
      }
      catch(Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Value indicating whether there is a working time preceeding the specified time.
    /// </summary>
    /// <param name="time">the time to start</param>
    /// <returns>true if a working time preceeds the specified time</returns>
    public bool HasPreviousWorkingTime(DateTime time)
    {
      try
      {
        // A working day of the week always gives a previous working time
        for(int i=0; i<7; i++)
        {
          if(GetWorkingDay((DayOfWeek)i).IsWorking)
          {
            return true;
          }
        }
        for(int index=_periods.Count-1; index>=0; index--)
        {
          Period p = _periods[index];
          DateTime day = time.Date;
          if(day < p.StartDate)
          {
            return false;
          }
          if(p.IsWorking)
          {
            if(day > p.StartDate)
            {
              return true;
            }
            long ticks = (time - day).Ticks;
            int nbTimes = p.WorkingTimes.Count;
            for(int j=nbTimes-1; j>=0; j--)
            {
              WorkingTime wt = p.WorkingTimes[j];
              if(ticks >= wt._startTime)
              {
                return true;
              }
            }
            return false;
          }
        }
        return false;
      }
      catch(Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Value indicating whether there is a non working time following the specified time.
    /// </summary>
    /// <param name="time">the time to start</param>
    /// <returns>true if a non working time follows the specified time</returns>
    public bool HasNextNonWorkingTime(DateTime time)
    {
      try
      {
        // A day of the week that is not worked 24 hours always gives a non working time
        for(int i=0; i<7; i++)
        {
          if(!GetWorkingDay((DayOfWeek)i).Is24HoursWork())
          {
            return true;
          }
        }
        int nbPeriods = _periods.Count;
        for(int index=0; index<nbPeriods; index++)
        {
          Period p = _periods[index];
          DateTime day = time.Date;
          if(day <= p.EndDate)
          {
            if(!p.IsWorking)
            {
              return true;
            }
            if(p.Is24HoursWork())
            {
              time = p.EndDate.AddDays(1);
            }
            else
            {
              if(day < p.EndDate)
              {
                return true;
              }
              long ticks = (time - day).Ticks;
              int nbTimes = p.WorkingTimes.Count;
              for(int j=0; j<nbTimes; j++)
              {
                WorkingTime wt = p.WorkingTimes[j];
                if(ticks < wt._startTime)
                {
                  return true;
                }
                if(ticks <= wt._endTime)
                {
                  if(index == nbPeriods-1)
                  {
                    return true;
                  }
                  if(wt._endTime != OneDay)
                  {
                    return true;
                  }
                }
              }
              return false;
            }
          }
        }
        return false;
      }
      catch(Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Return the first non working time following the specified time.
    /// </summary>
    /// <param name="time">the time to start</param>
    /// <returns>the first non working time following the specified time.</returns>
    public DateTime NextNonWorkingTime(DateTime time)
    {
      try
      {
        if(!HasNextNonWorkingTime(time))
        {
          return time;
        }
        bool found = false;
        while(!found)
        {
          Period p = GetPeriod(time);
          if(p != null)
          {
            if(p.IsWorking)
            {
              time = p.NextNonWorkingTimeFromWT(time, out found);
            }
            else
            {
              found = true;
            }
          }
          else
          {
            WorkingDay wd = GetWorkingDay(_calendar.GetDayOfWeek(time));
            if(wd.IsWorking)
            {
              time = wd.NextNonWorkingTimeFromWT(time, out found);
            }
            else
            {
              found = true;
            }
          }
        }
        return time;
      }
      catch(Exception)
      {
        return DateTime.MaxValue;
      }
    }

    /// <summary>
    /// Reset to default working times this period from start to end date
    /// </summary>
    /// <param name="start">period start date</param>
    /// <param name="end">period end date</param>
    public void ResetToDefault(DateTime start, DateTime end)
    {
      AssertNotReadOnly();
      // Normalize start and end date
      start = start.Date;
      end   = end.Date;
      if (end < start)
      {
        throw new ArgumentException("start after end");
      }
      if(Periods.Count ==0)
      {
        return;
      }
      
      // Set non working on all existing periods included into
      // from and to
      Period[] tmp = new Period[Periods.Count];
      Periods.CopyTo(tmp, 0);
      
      foreach(Period p in tmp)
      {
        if(p.Intersects(start, end))
        {
          int index = Periods.IndexOf(p);
          Periods.Remove(p);
          if(p.StartDate < start)
          {
            Period p1 = (Period)p.Clone();
            p1.EndDate = start.AddDays(-1);
            Periods.Insert(index++, p1);
          }
          if(p.EndDate > end)
          {
            Period p2 = (Period)p.Clone();
            p2.StartDate = end.AddDays(1);
            Periods.Insert(index, p2);
          }
        }
      }

      // Add in standard mode all the period that intersect the base calendar
      // only if there is a base calendar
      if(_baseCalendar != null)
      {
        foreach(Period p in _baseCalendar.Periods)
        {
          if(p.Intersects(start,end))
          {
            //Create a new calendar period based on the base calendar
            Period per = (Period)p.Clone();
            per.Standard   = true;
            per.StartDate  = TimeUtil.Max(p.StartDate, start);
            per.EndDate    = TimeUtil.Min(p.EndDate, end);
            int index = Periods.Count;
            int cc = 0;
            foreach(Period p1 in Periods)
            {
              if(per.StartDate < p1.StartDate)
              {
                index = cc;
                break;
              }
              cc++;
            }
            Periods.Insert(index, per);
          }
        }
      }

      //Trigger the event
      OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Working time
    /// </summary>
    /// <param name="from">period start date</param>
    /// <param name="to">period end date</param>
    /// <param name="times">working times</param>
    public void SetWorkingTimes(DateTime from, DateTime to, WorkingTime[] times)
    {
      AssertNotReadOnly();
      // Normalize from and end
      from = from.Date;
      to = to.Date;
      
      // create the working period
      Period p1 = new Period(this, true, from, to);
      if(times != null && times.Length != 0)
      {
        CheckWorkingTimes(times);
        p1.WorkingTimes.Clear();
        for(int i=0; i<times.Length; i++)
        {
          p1.WorkingTimes.Add(times[i].Clone() as WorkingTime);
        }
      }

      // Remove all the non working periods that overlap with p1
      // and add remaining periods at the right place, ie : sorted from
      // the start date.
      
      if(Periods.Count == 0)
      {
        Periods.Add(p1);
      }
      else
      {
        Period[] tmp = new Period[Periods.Count];
        Periods.CopyTo(tmp, 0);
        List<Period> newperiods = new List<Period>();
        foreach(Period p in tmp)
        {
          if(p.IsWorking)
          {
            if(!p1.Intersects(p) && (p.EndDate.AddDays(1) != p1.StartDate)
              && (p1.EndDate.AddDays(1) != p.StartDate))
            {
              newperiods.Add(p);
            }
            else
            {
              // If the period has the same working times and inherits form the base calendar.
              // or if it is not a standard period, merge them into a single period.
              if(!p.Standard && p1.SameWorkingTimes(p))
              {
                p1.StartDate = TimeUtil.Min(p.StartDate, p1.StartDate);
                p1.EndDate = TimeUtil.Max(p.EndDate, p1.EndDate);
                continue;
              }

              // If period start before new period start then split
              // in two
              if(p.StartDate < p1.StartDate)
              {
                Period p2 = (Period)p.Clone();
                p2.EndDate = p1.StartDate.AddDays(-1);
                newperiods.Add(p2);
              }

              // If period end after new period end, then split in two
              if(p.EndDate > p1.EndDate)
              {
                Period p3 = (Period)p.Clone();
                p3.StartDate = p1.EndDate.AddDays(1);
                newperiods.Add(p3);
              }
            }
          }
          else if(p.Intersects(p1))
          {
            // If period start before new period start then split
            // in two
            if(p.StartDate < p1.StartDate)
            {
              Period p2 = (Period)p.Clone();
              p2.EndDate = p1.StartDate.AddDays(-1);
              newperiods.Add(p2);
            }
 
            // If period end after new period end, then split in two
            if(p.EndDate > p1.EndDate)
            {
              Period p3 = (Period)p.Clone();
              p3.StartDate = p1.EndDate.AddDays(1);
              newperiods.Add(p3);
            }
          }
          else
          {
            newperiods.Add(p);
          }
        }

        // Add the non working periods in order
        int count=0;
        bool added = false;
        foreach(Period p in newperiods)
        {
          if(p1.EndDate < p.EndDate)
          {
            newperiods.Insert(count, p1);
            added = true;
            break;
          }
          count++;
        }
        if(!added)
        {
          newperiods.Add(p1);
        }
        
        Periods.Clear();
        foreach(Period p in newperiods)
        {
          Periods.Add(p);
        }
      }
      
      OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Set non working time for the specified
    /// </summary>
    /// <param name="from">period start date</param>
    /// <param name="to">period end date</param>
    public void SetNonWorking(DateTime from, DateTime to)
    {
      AssertNotReadOnly();
      // Normalize from and to
      from = from.Date;
      to   = to.Date;
            
      // create the working period
      Period p1 = new Period(this, false, from, to);

      // Remove all the non working ie working periods that overlap with p1
      // and add remaining periods at the right place, ie : sorted from
      // the start date.
      if(Periods.Count == 0)
      {
        Periods.Add(p1);
      }
      else
      {
        Period[] tmp = new Period[Periods.Count];
        Periods.CopyTo(tmp, 0);
        List<Period> newperiods = new List<Period>();
        foreach(Period p in tmp)
        {
          if(!p.IsWorking)
          {
            // There is no intersection with the new period and it's not consecutive to it
            if(!p.Intersects(p1) && (p.EndDate.AddDays(1) != p1.StartDate)
              && (p1.EndDate.AddDays(1) != p.StartDate))
            {
              newperiods.Add(p);
            }
            else
            {
              // If the period has the same values than the new period
              // then resize the new period to be sure intersection or consecutivity
              if(!p.Standard)
              {
                p1.StartDate = TimeUtil.Min(p.StartDate, p1.StartDate);
                p1.EndDate = TimeUtil.Max(p.EndDate, p1.EndDate);
                continue;
              }
            
              // If period start before new period start then split
              // in two periods, recreate a period with the new times
              if(p.StartDate < p1.StartDate)
              {
                Period p2 = (Period)p.Clone();
                p2.EndDate = p1.StartDate.AddDays(-1);
                newperiods.Add(p2);
              }

              if(p.EndDate > p1.EndDate)
              {
                Period p3 = (Period)p.Clone();
                p3.StartDate = p1.EndDate.AddDays(1);
                newperiods.Add(p3);
              }
            }
          }
          else if(p.Intersects(p1))
          {
            if(p.StartDate < p1.StartDate)
            {
              Period p2 = (Period)p.Clone();
              p2.EndDate = p1.StartDate.AddDays(-1);
              newperiods.Add(p2);
            }
            
            if(p.EndDate > p1.EndDate)
            {
              Period p3 = (Period)p.Clone();
              p3.StartDate = p1.EndDate.AddDays(1);
              newperiods.Add(p3);
            }
          }
          else
          {
            newperiods.Add(p);
          }
        }

        // Add the non working periods in order
        int count=0;
        bool added = false;
        foreach(Period p in newperiods)
        {
          if(p1.EndDate < p.EndDate)
          {
            newperiods.Insert(count, p1);
            added = true;
            break;
          }
          count++;
        }
        if(!added)
        {
          newperiods.Add(p1);
        }
        
        Periods.Clear();
        foreach(Period p in newperiods)
        {
          Periods.Add(p);
        }
      }
      
      OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Set the specified day of week to non working
    /// </summary>
    /// <param name="dayOfWeek">day of week</param>
    public void SetNonWorking(DayOfWeek dayOfWeek)
    {
      AssertNotReadOnly();
      _workingDays[(int)dayOfWeek] = new WorkingDay(this, false, dayOfWeek);
      OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Value indicating if the specified day of week is a working day
    /// </summary>
    /// <param name="dayOfWeek">day of week</param>
    /// <returns>true if the specified date is a working day</returns>
    public bool IsWorkingDay(DayOfWeek dayOfWeek)
    {
      return GetWorkingDay(dayOfWeek).IsWorking;
    }

    /// <summary>
    /// Value indicating whether the specified date is a working day
    /// </summary>
    /// <param name="date">the day to test</param>
    /// <returns>true if the specified date is a working day</returns>
    public bool IsWorkingDay(DateTime date)
    {
      CalendarPeriod p = GetCalendarPeriod(date.Date);
      return p.IsWorking;
    }

    /// <summary>
    /// Indicate whether something in this calendar is different from the base calendar.
    /// </summary>
    /// <returns>true if this calendar contains customizations, false if it is the same as the base calendar</returns>
    public bool IsModifiedFromBaseCalendar()
    {
      if (IsBaseCalendar)
      {
        return false;
      }

      // Check working days
      for (int i = 0; i < 7; i++)
      {
        if (_workingDays[i] != null && !_workingDays[i].Equals(_baseCalendar._workingDays[i]))
        {
          return true;
        }
      }

      // Check non working days
      IList<Period> periods = this.Periods;
      int count = periods.Count;
      for (int i = 0; i < count; i++)
      {
        if (!periods[i].Standard)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Indicates wether the period containing the specified day of the month is a standard period,
    /// i.e. its working hours are directly inherited from the base calendar.
    /// </summary>
    /// <param name="date">the date to test</param>
    /// <returns>true if the period is the same as the base calendar and false if it is different.</returns>
    public bool IsModifiedPeriod(DateTime date)
    {
      if (!IsBaseCalendar)
      {
        CalendarPeriod p = GetCalendarPeriod(date.Date);
        return !(p is Period) || p.Standard;
      }
      else
      {
        CalendarPeriod p = GetCalendarPeriod(date.Date);
        return !(p is Period);
      }
    }


    /// <summary>
    /// Value indicating whether the specified date is a working day
    /// </summary>
    /// <param name="date">the day to test</param>
    /// <returns>true if the specified date is a working day</returns>
    public bool IsDefaultWorkingDay(DateTime date)
    {
      if (!IsBaseCalendar)
      {
        return GetCalendarPeriod(date.Date).Standard;
      }
      else
      {
        CalendarPeriod p = GetCalendarPeriod(date.Date);
        if (p is WorkingDay)
        {
          return IsStandard(((WorkingDay)p).DayOfWeek);
        }
        else
        {
          return HasStandardWorkingTimes(p);
        }
      }
    }

    /// <summary>
    /// Returns true if the given day of week has standard working times (8:00-12:00, 13:00-17:00)
    /// for a working day and has no working time for a non working one (Saturday etc).
    /// </summary>
    /// <param name="dayOfWeek">the day of week to test</param>
    /// <returns>true if the specified day is standard</returns>
    private bool IsStandard(DayOfWeek dayOfWeek)
    {
      if (dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday)
      {
        return !GetWorkingDay(dayOfWeek).IsWorking;
      }
      else
      {
        WorkingDay wd = GetWorkingDay(dayOfWeek);
        return wd.IsWorking && HasStandardWorkingTimes(wd);
      }
    }

    /// <summary>
    /// Value indicating whether the specified date is a working day
    /// </summary>
    /// <param name="dayOfWeek">day of week</param>
    /// <returns>true if the specified date is a working day</returns>
    public bool IsDefaultWorkingDay(DayOfWeek dayOfWeek)
    {
      if (!IsBaseCalendar)
      {
        return GetWorkingDay(dayOfWeek).Standard;
      }
      else
      {
        return IsStandard(dayOfWeek);
      }
    }

    /// <summary>
    /// Return the working times of the specified date
    /// </summary>
    /// <param name="date">the day of the month</param>
    /// <returns>the working times</returns>
    public WorkingTime[] GetWorkingTimes(DateTime date)
    {
      // Normalize date
      CalendarPeriod p = GetCalendarPeriod(date.Date);
      return p.GetWorkingTimes();
    }

    /// <summary>
    /// Return the working times of a day (Monday to Sunday)
    /// </summary>
    /// <param name="dayOfWeek">day of week</param>
    /// <returns>the working times</returns>
    public WorkingTime[] GetWorkingTimes(DayOfWeek dayOfWeek)
    {
      WorkingDay wd = GetWorkingDay(dayOfWeek);
      return wd.GetWorkingTimes();
    }

    private static void CheckWorkingTimes(WorkingTime[] times)
    {
      if(times == null || times.Length == 0)
      {
        throw new ArgumentException("working times should not be empty");
      }
      for(int i=1; i<times.Length; i++)
      {
        if(times[i].StartTime <= times[i-1].EndTime)
        {
          throw new ArgumentException("working times are badly specified");
        }
      }
    }
    
    /// <summary>
    /// Set working times to the specified day of week
    /// </summary>
    /// <param name="dayOfWeek">day of week</param>
    /// <param name="times">the new working times of the day</param>
    public void SetWorkingTimes(DayOfWeek dayOfWeek, WorkingTime[] times)
    {
      AssertNotReadOnly();
      // Working date
      WorkingDay wd = new WorkingDay(this, true, dayOfWeek);
      if(times != null && times.Length != 0)
      {
        CheckWorkingTimes(times);
        wd.WorkingTimes.Clear();
        for(int i=0; i<times.Length; i++)
        {
          wd.WorkingTimes.Add(times[i].Clone() as WorkingTime);
        }
      }
      _workingDays[(int)dayOfWeek] = wd;
      OnChanged(EventArgs.Empty);
    }

    internal static bool HasStandardWorkingTimes(CalendarPeriod wd)
    {
      if(wd.WorkingTimes.Count == 2)
      {
        WorkingTime wt = wd.WorkingTimes[0];
        if(wt.StartTime.TotalHours == 8)
        {
          if(wt.EndTime.TotalHours == 12)
          {
            WorkingTime wt2 = wd.WorkingTimes[1];
            if(wt2.StartTime.TotalHours == 13)
            {
              if(wt2.EndTime.TotalHours == 17)
              {
                return true;
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Value indicating whether the specified date has standard working times
    /// </summary>
    /// <param name="date">Normalized date</param>
    /// <returns>True if the specified date has standard working times</returns>
    public bool HasStandardWorkingTimes(DateTime date)
    {
      CalendarPeriod wd = GetCalendarPeriod(date.Date);
      return HasStandardWorkingTimes(wd);
    }

    /// <summary>
    /// Value indicating whether the specified day of week has standard working times
    /// </summary>
    /// <param name="dayOfWeek">specified day of week</param>
    /// <returns>True if the specified date has standard working times</returns>
    public bool HasStandardWorkingTimes(DayOfWeek dayOfWeek)
    {
      return HasStandardWorkingTimes(GetWorkingDay(dayOfWeek));
    }

    /// <summary>
    /// Reset to default the specified day of week
    /// </summary>
    /// <param name="dow">day of week</param>
    public void ResetToDefault(DayOfWeek dow)
    {
      AssertNotReadOnly();
      if (!IsDefaultWorkingDay(dow))
      {
        if(IsBaseCalendar)
        {
          _workingDays[(int)dow] = CreateDefaultWorkingDay(this, dow);
          _workingDays[(int)dow].Standard = true;
        }
        else
        {
          _workingDays[(int)dow] = null;
        }
        OnChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Value indicating whether the specified day of week has its default working times
    /// </summary>
    /// <param name="dayOfWeek">day of week</param>
    /// <returns>true if the specified day of week is the default calendar</returns>
    public bool IsDefaultDayOfWeek(DayOfWeek dayOfWeek)
    {
      if(IsBaseCalendar)
      {
        return _workingDays[(int)dayOfWeek].Standard;
      }
      else
      {
        return _workingDays[(int)dayOfWeek] ==null;
      }
    }
    #endregion
    
    #region Implementation
    /// <summary>
    /// Process when the base calendar has changed
    /// </summary>
    private void OnBaseCalendarChanged()
    {
      // Recompute the periods
      InheritBasePeriods();
      // Working days are already recomputed

      OnChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Get standard period from the current calendar base
    /// </summary>
    private void InheritBasePeriods()
    {
      try
      {
        _disableevents = true;
        // Get this calendar period into the arrayList
        Period[] tmp  = new Period[Periods.Count];
        Periods.CopyTo(tmp, 0);
        // Remove all periods
        Periods.Clear();
        
        // Create periods from the base calendar
        foreach(Period p in _baseCalendar.Periods)
        {
          Period newone = (Period)p.Clone();
          newone.Standard = true;
          Periods.Add(newone);
        }

        // Put back all the periods of the calendar
        foreach(Period p in tmp)
        {
          if(!p.Standard)
          {
            if(!p.IsWorking)
            {
              SetNonWorking(p.StartDate, p.EndDate);
            }
            else
            {
              WorkingTime[] times = new WorkingTime[p.WorkingTimes.Count];
              p.WorkingTimes.CopyTo(times, 0);
              SetWorkingTimes(p.StartDate, p.EndDate, times);
            }
          }
        }
      }
      finally
      {
        _disableevents = false;
      }
    }
    
    private void AssertNotReadOnly()
    {
      if(IsPredefinedCalendar)
      {
        throw new InvalidOperationException("Changing this calendar is not allowed");
      }
    }
    #endregion

    #region Internal methods
    private WorkingDay GetWorkingDay(System.DateTime time)
    {
      return GetWorkingDay(time.DayOfWeek);
    }

    private WorkingDay GetWorkingDayBackward(DateTime time)
    {
      if(time == time.Date)
      {
        int dow = (int)time.DayOfWeek - 1;
        if(dow == -1)
        {
          dow = 6;
        }
        return GetWorkingDay((DayOfWeek)dow);
      }
      return GetWorkingDay((DayOfWeek)time.DayOfWeek);
    }

    private WorkingDay GetWorkingDay(DayOfWeek dow)
    {
      WorkingDay wd = _workingDays[(int)dow];
      if(wd == null)
      {
        return _baseCalendar._workingDays[(int)dow];
      }
      return wd;
    }

    /// <summary>
    /// Return the calendar period that contains the specified time
    /// NULL if none found
    /// </summary>
    /// <param name="time">the time to inspect</param>
    /// <returns>the calendar period that contains the specified time, NULL if none found</returns>
    private Period GetPeriod(DateTime time)
    {
      int nbPeriods = _periods.Count;
      if(nbPeriods == 0)
      {
        return null;
      }
      DateTime day = time.Date;
      for(int index=0; index<nbPeriods; index++)
      {
        Period p = _periods[index];
        if(day < p.StartDate)
        {
          break;
        }
        if(day <= p.EndDate)
        {
          return p;
        }
      }
      return null;
    }

    private Period GetPeriodBackWard(DateTime time)
    {
      int nbPeriods = _periods.Count;
      if(nbPeriods == 0)
      {
        return null;
      }
      for(int index=0; index<nbPeriods; index++)
      {
        Period p = _periods[index];
        if(time <= p.StartDate)
        {
          break;
        }

        // If time is in the middle of a day, 
        // the next period start can be the next day
        if(time <= p.EndDate.AddDays(1))
        {
          return p;
        }
      }
      return null;
    }

    /// <summary>
    /// Return the calendar period that contains the specified date
    /// Return the workingday of the specified date if there is 
    /// no calendar period found for the specified date
    /// </summary>
    /// <param name="time">the time to inspect</param>
    /// <returns>the calendar period that contains the time else the working day of "time"</returns>
    internal CalendarPeriod GetCalendarPeriod(DateTime time)
    {
      CalendarPeriod p = GetPeriod(time);
      if(p != null)
      {
        return p;
      }
      return GetWorkingDay(_calendar.GetDayOfWeek(time));
    }

    #endregion
    
    #region Comparison
    private static bool SameWorkingDays(WorkingDay[] a, WorkingDay[] b)
    {
      for(int i=0; i<7; i++)
      {
        if(a[i] != null || b[i] != null)
        {
          if(a[i]!=null && b[i]==null)
          {
            return false;
          }
          if(a[i]==null && b[i]!=null)
          {
            return false;
          }

          if(!a[i].Equals(b[i]))
          {
            return false;
          }
        }
      }
      return true;
    }

    private static bool SamePeriods(IList<Period> a, IList<Period> b)
    {
      if(a.Count != b.Count)
      {
        return false;
      }
      for(int i=0; i<a.Count; i++)
      {
        if(!a[i].Equals(b[i]))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Fast comparison
    /// </summary>
    public bool Equals(WorkCalendar obj)
    {
      if(obj == this)
      {
        return true;
      }
      WorkCalendar wc = obj;
      return (wc._baseCalendar == this._baseCalendar) &&
        (wc._name == this._name) && SameWorkingDays(wc._workingDays, this._workingDays) &&
        SamePeriods(wc._periods, this._periods);
    }
    #endregion
  }
}
