/*
 * Fetches a time value from a web service at start and retries every 120 seconds until one
 * arrives; after that, FixedUpdate advances the stored value by elapsed frame time in
 * milliseconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using esLibrary;

public class TimeManager : Singleton<TimeManager> {
	bool m_onlineTime = false;
	long m_time;
	float m_deltaTime = 0f;
	
	void Awake ()
	{
		DontDestroyOnLoad (this);
	}
	
	void Start ()
	{
		this.StartCoroutine ("TimeRequest");
		
	}
	
	void FixedUpdate ()
	{
		if (m_onlineTime) {
			m_deltaTime += Time.deltaTime;
			// Seconds are scaled to milliseconds: 0.02 s adds 20, and the cast drops any fraction.
			m_time += (long)(Time.deltaTime * 1000);
		} else {
			m_deltaTime += Time.deltaTime;
			
			if (m_deltaTime > 120) {
				m_deltaTime = 0f;
				this.StartCoroutine ("TimeRequest");
			}
			
			
		}
	}
	
	IEnumerator TimeRequest ()
	{
		WWW www = new WWW ("http://clock.example/time");
		
		yield return www;
		
		if (www.error == null) {
			
			
			Debug.Log("www.text = " + www.text);
			var json = JSON.Parse(www.text);
			
			string time = json["time"];
			
			m_time = Convert.ToInt64(time);
			
			Debug.Log("time = " + m_time);
			
			// This flag stops the retry branch in FixedUpdate and starts the value advancing.
			m_onlineTime = true;
		} else {
			
			Debug.Log("www.error = " + www.error);
			
		}
		
	}
	
	public bool GetTimeState ()
	{
		return m_onlineTime;
	}
	public long GetOnlineTime ()
	{
		return m_time;
	}
}
