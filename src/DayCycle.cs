/*
 * Runs a game clock where secondsPerDay real seconds make one day, starting at 06:00 on
 * sceneStartDate, and fires DayCycleEvent callbacks once the clock reaches their time. Each
 * physics step invokes the events that are due, moves repeating ones a day ahead and drops the
 * rest. The Add methods initialize the clock lazily, so they work before Start and Start then
 * skips the reset.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DayCycleEvent {
    public System.TimeSpan timeOfDay { get; private set; }
    public System.Action<Context> action { get; private set; }
    public System.DateTime time { get; set; }
    /// <summary>Will repeat the event like a clock day after day</summary>
    public bool repeating { get; private set; }

    public DayCycleEvent(Action<Context> action, TimeSpan timeOfDay, bool repeating = false) {
        this.timeOfDay = timeOfDay;
        this.action = action;
        this.repeating = repeating;
    }

    public struct Context {
        public DateTime currentDate { get; set; }
        public DateTime scheduledDate { get; set; }
        public int minutesOff { get; set; }
    }
}
[AddComponentMenu("")]
public class DayCycle : MonoBehaviour {
    public enum TimeOfDay {
        NIGHT = 0,
        MORNING,
        MIDDAY,
        EVENING
    }

    private bool initialized = false;

    [SerializeField, TweakableField(TweakableField.Options.DEFAULT), Range(30, 1500)]
    private float secondsPerDay = 300;
	public  List<DayCycleEvent> dailyEvents = new List<DayCycleEvent>();
	public float dayLengthInSeconds {
		get {
			return this.secondsPerDay;
        }
	}
    public DateTime sceneStartDateTime { get; private set; }
    public float currentTime { get; private set; }
    public DateTime currentDateTime {
        get {
            // Game minutes elapsed are currentTime * 1440 / secondsPerDay; 150 seconds into a
            // 300-second day gives 720 minutes, which is noon on the start date.
            return this.sceneStartDateTime.AddMinutes((this.currentTime * 60 * 24) / this.secondsPerDay );
        }
    }
    public DateTime today {
        get {
            return this.currentDateTime.Date;
        }
    }
   
    [TweakableField(TweakableField.Options.DEFAULT)] [SerializeField]
    private string sceneStartDate = "2007-06-03";
    
	public static DayCycle instance { get; private set; }

    [ShowInInspector]
    public            bool paused { get; set; }
    public   TimeOfDay      timeOfDay { get; private set; }

    // Use this for initialization
    void Start () {
        if (! this.initialized) {
            this.Initialize();
            this.initialized = true;
        }
        instance = this;
    }
    private void Initialize() {

        // A quarter of the day puts the clock at 06:00; with the default 300 seconds, currentTime
        // is 75.
        this.currentTime = secondsPerDay / 4;
        this.sceneStartDateTime = DateTime.Parse(sceneStartDate + " 00:00");
        foreach(var evnt in this.dailyEvents) {
            // Events already in the list are anchored to the start date; any set before 06:00 are
            // overdue and fire on the first step.
            evnt.time = this.today.AddHours(evnt.timeOfDay.Hours).AddMinutes(evnt.timeOfDay.Minutes);
        }
    }

    void FixedUpdate () {
        if (this.paused)
            return;
        this.currentTime += Mathf.Min(Time.fixedDeltaTime, 1.0f);
        // Quarters of the day map to the enum: 75 of 300 seconds gives 1, MORNING. Values past the
        // first day clamp to 3, EVENING.
        this.timeOfDay = (TimeOfDay) Mathf.Clamp(this.currentTime / this.secondsPerDay * 4, 0, 3);
        // FindAll returns a separate list, so removing fired events below does not disturb this
        // loop.
        var events = this.dailyEvents.FindAll((x) => { return (x.time.CompareTo(this.currentDateTime) <= 0); });
        foreach (var evnt in events) {
            var context = new DayCycleEvent.Context {
                currentDate = this.currentDateTime,
                scheduledDate = evnt.time,
                minutesOff = Math.Abs(((evnt.time.DayOfYear - this.currentDateTime.DayOfYear) * 24 + (evnt.time.Hour - this.currentDateTime.Hour)) * 60 + evnt.time.Minute - this.currentDateTime.Minute)
            };
            evnt.action.Invoke(context);
            if (evnt.repeating) {
                evnt.time = evnt.time.AddDays(1.0);
            }else
                this.dailyEvents.Remove(evnt);
        }
    }

    public void AddScheduledDailyEvent(Action<DayCycleEvent.Context> callback, TimeSpan timeOfDay) {
        if (! this.initialized) {
            this.Initialize();
            this.initialized = true;
        }
        DayCycleEvent evnt = new DayCycleEvent(callback, timeOfDay,true);
        // If this time of day has already passed, the event fires on the next step and then
        // repeats from tomorrow.
        evnt.time = today.AddHours(timeOfDay.Hours).AddMinutes(timeOfDay.Minutes);
        this.dailyEvents.Add(evnt);
    }

    public void AddDelayedEvent(Action<DayCycleEvent.Context> callback, TimeSpan inTime) {
        if(!this.initialized) {
            this.Initialize();
            this.initialized = true;
        }
        DayCycleEvent evnt = new DayCycleEvent(callback,inTime);
        // Only the Hours and Minutes parts of inTime count, so a span of one day and two hours
        // delays by just two hours.
        evnt.time = this.currentDateTime.AddHours(inTime.Hours).AddMinutes(inTime.Minutes);
        this.dailyEvents.Add(evnt);
    }

    public void AddDateEvent(Action<DayCycleEvent.Context> callback, DateTime date) {
        if (!this.initialized) {
            this.Initialize();
            this.initialized = true;
        }
        DayCycleEvent evnt = new DayCycleEvent(callback, new TimeSpan(0, 0, 0));
        evnt.time = date;
        this.dailyEvents.Add(evnt);

    }

    void Reset() {

    }
}
