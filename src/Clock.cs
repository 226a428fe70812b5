/*
 * Runs a day-night cycle. FixedUpdate advances _time; the first _dayDuration seconds count as Day
 * and the next as Night. Each switch raises TimeSectionChange, and each new Day also raises
 * DayChange with the incremented day number. Update turns this object half a circle per section.
 */
using UnityEngine;
using UnityEngine.Events;

public class Clock : MonoBehaviour, IDataPersistence
{
    public float _time;

    private TimeSection _section;
    private static int dayNr;

    public int SerializedDayNr;

    public static UnityAction<TimeSection> TimeSectionChange;

    public static UnityAction<int> DayChange;

    public float _dayDuration = 20;

    public TimeSection TimeSection
    {
        get => _section;
        set
        {
            if (_section != value)
            {
                TimeSectionChange(value);
                _section = value;
                if (value == TimeSection.Day)
                {
                    DayNr++;
                    SerializedDayNr++;
                }

            }
        }
    }

    public static int DayNr
    {
        get => dayNr;

        set
        {
            dayNr = value;
            DayChange(dayNr);
        }
    }
    void Start()
    {
    }

    void FixedUpdate()
    {
        // With _dayDuration 20 the cycle lasts 40 seconds; at 40, _time resets to 0, which selects
        // Day again.
        if (_time >= 2*_dayDuration)
        {
            _time = 0;
        }
        else
            _time += Time.fixedDeltaTime;

        if (_time < _dayDuration && TimeSection != TimeSection.Day) TimeSection = TimeSection.Day;

        if (_time >= _dayDuration && TimeSection != TimeSection.Night) TimeSection = TimeSection.Night;
        
    }

    private void Update()
    {
        gameObject.transform.eulerAngles = new Vector3(0, 0, _time / _dayDuration * 180);

    }

    public void LoadData(GameData data)
    {
        _time = data.Time;
        // Goes through the setter, so a loaded section that differs from the current one raises
        // the events and, for Day, increments the day.
        TimeSection = data.TimeSection;
    }

    public void SaveData(ref GameData data)
    {
        data.Time = _time;
        data.TimeSection = TimeSection;
    }
}
