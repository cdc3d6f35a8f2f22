/*
 * Wraps Unity Analytics behind a persistent singleton: each overload forwards directly to an
 * Analytics call, the parameterless SetUser and AddCustomEvent send fixed values through Instance,
 * and OnDestroy flushes queued events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class UnityAnalyticsManager : Singleton_DontDestroy<UnityAnalyticsManager> {
	public static UnityAnalyticsManager Instance {
		get { return Singleton_DontDestroy<UnityAnalyticsManager>.InstanceBase; }
	}

	void Start () {}

	void Update () {}

	#region Player Info
	public void SetUser() {
		// Fixed values; real player data goes through the two-argument overload.
		Gender gender = Gender.Male;
		int birthYear = 2014;

		Instance.SetUser( gender, birthYear ); 
	}

	public void SetUser( Gender gender, int birthYear ) {
		Analytics.SetUserGender( gender );
		Analytics.SetUserBirthYear( birthYear );
	}
	#endregion Player Info

	#region Custom event

	public void AddCustomEvent() {
		string customEventName = "testClick";
		IDictionary<string, object> eventData;

		// Both values are strings, so "1" is sent as text, not as a number.
		eventData = new Dictionary<string, object>()	
		{{"name","test"},{"value","1"}};
		Instance.AddCustomEvent(customEventName, eventData);
	}

	public void AddCustomEvent( string customEventName ) {
		Analytics.CustomEvent( customEventName );
	}

	public void AddCustomEvent( string customEventName, IDictionary<string, object> eventData ) {
		Analytics.CustomEvent(customEventName, eventData);
	}

	public void AddCustomEvent( string customEventName, Vector3 v ) {
		Analytics.CustomEvent( customEventName, v );
	}

	void OnDestroy() {
		Analytics.FlushEvents(); // -> 커스텀 이벤트 어플이 종료되면서 전송된다.. 
	}
	#endregion Custom event

}
