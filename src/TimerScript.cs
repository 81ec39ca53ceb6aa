/*
 * Counts down whole seconds on the attached UI Text and, on reaching zero, calls TimerEnded with
 * its timerID on the GameScript of the object named "Game". Start, stop, pause and resume each
 * reset startTime, and while timerActive is set, Update recomputes the remaining seconds every
 * frame as countDownSeconds minus the elapsed whole seconds. isAlreadyStarted tells
 * StartOrResumeTimer whether to resume from the paused value or begin fresh, and both stopping and
 * expiry clear it.
 */
using UnityEngine;

public class TimerScript : MonoBehaviour
{
    public int timerID;
    private int startTime;
    private int restSeconds;
    private int roundedRestSeconds;
    private int pausedSeconds;
    private int countDownSeconds;
    private int guiTime;
    public bool timerActive;
    private bool isAlreadyStarted=false;
    UnityEngine.UI.Text timerText;

    public void StartTimer(int seconds)
    {
        Debug.Log("Timer started with s:" + seconds);
        isAlreadyStarted= true;
        // Time.time is truncated, so starting at 3.7 s gives startTime 3, and the first tick can
        // come after only 0.3 s.
        startTime = (int)Time.time;
        countDownSeconds = seconds;
        timerActive = true;
    }


    public int StopTimerInt()
    {
        Debug.Log("Timer stoppedInt with " + roundedRestSeconds);
        isAlreadyStarted = false;
        timerActive = false;
        startTime = (int)Time.time;        
        // Returns the value computed in the last Update; nothing is recomputed here.
        return roundedRestSeconds;
    }


    public void StartOrResumeTimer(int seconds)
    {
        if (isAlreadyStarted){
            ResumeTimer();
        }
        else
        {
            Debug.Log("isAlreadyStarted FALSE");
            StartTimer(seconds);
        }
            
    }

    public void StopTimer()
    {
        Debug.Log("Timer stopped");        
        isAlreadyStarted = false;
        timerActive = false;
        startTime = (int)Time.time;        
    }

    public void PauseTimer()
    {
        Debug.Log("Timer paused with left: " + pausedSeconds);
        timerActive = false;
        startTime = (int)Time.time;
        // Captures the last displayed remaining seconds, and ResumeTimer counts down again from
        // this value.
        pausedSeconds = roundedRestSeconds;        
    }

    public void ResumeTimer()
    {
        Debug.Log("Timer resumed from: " + pausedSeconds);
        startTime = (int)Time.time;
        timerActive = true;
        countDownSeconds = pausedSeconds;
    }

    // Use this for initialization
    void Start()
    {
        timerText = GetComponent<UnityEngine.UI.Text>();
        startTime = (int)Time.time;
    }



    // Update is called once per frame
    void Update()
    {
        if (timerActive)
        {
            InitiateCountdown();            
        }
    }

    private void InitiateCountdown()
    {        
        guiTime = (int)Time.time - startTime;
        restSeconds = countDownSeconds - guiTime;
        roundedRestSeconds = Mathf.CeilToInt(restSeconds);
        // A negative remainder becomes 0.
        roundedRestSeconds = Mathf.Clamp(roundedRestSeconds, 0, roundedRestSeconds);       
        timerText.text = roundedRestSeconds + "";

        if (roundedRestSeconds<1)
        {
            timerText.text = "0";
            timerActive = false;
            isAlreadyStarted = false;

            GameObject.Find("Game").GetComponent<GameScript>().TimerEnded(timerID);            
        }

    }
     
}
