/*
 * Counts down whole seconds without any display and, once none remain, reloads the active scene by
 * name. Elapsed time is measured from a startTime truncated to whole seconds, which both
 * StartTimer and StopTimer reset.
 */
using UnityEngine;

public class TimerTimeoutScript : MonoBehaviour {

    private int startTime;
    private int restSeconds;
    private int roundedRestSeconds;
    private int pausedSeconds;
    private int countDownSeconds;
    private int guiTime;
    
    private bool timerActive;
    
    void Start()
    {        
    }

    public void StartTimer(int seconds)
    {        
        startTime = (int)Time.time;
        countDownSeconds = seconds;
        timerActive = true;
    }

    public void StopTimer()
    {        
        timerActive = false;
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
        roundedRestSeconds = Mathf.Clamp(roundedRestSeconds, 0, roundedRestSeconds);
       
        // StartTimer(5) at Time.time 2.4 gives startTime 2, so at Time.time 7.0 the remainder
        // reaches 0 and the scene reloads after only 4.6 s.
        if (roundedRestSeconds < 1)
        {
            timerActive = false;
            Debug.Log("TimerLogin Ended");

            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                     
        }

    }
}
