/*
 * Counts timeLeft down by frame time while the timer is not stopped; once it drops below zero, it
 * stops and has scr refresh its daily deal. A coroutine writes the time as hh:mm:ss to the
 * TextMeshPro text every 0.2 s until the timer stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using System;

public class TimerShop : MonoBehaviour
{   
    public double timeLeft = 300;
    public bool stop = true;
    public ShopCardRotationScript scr;
    TimeSpan timeSpan;


    public void startTimer(double from) {
        stop = false;
        timeLeft = from;
        // Runs one tick first so that timeSpan is set before the coroutine's first write.
        Update();
        StartCoroutine(updateCoroutine());
    }

    void Update()
    {
        if (stop) {
            return;
        }
        timeLeft -= Time.deltaTime;

        timeSpan = TimeSpan.FromSeconds(timeLeft);
        
        if (timeLeft < 0) {
            stop = true;
            Debug.Log("Timer finito");
            scr.RefreshDailyDeal();
            
        }   
            
    }

    IEnumerator updateCoroutine() 
    {
        while (!stop)
        {
            GetComponent<TextMeshProUGUI>().text = String.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            yield return new WaitForSeconds(0.2f);
        }
    }

}
