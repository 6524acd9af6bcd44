/*
 * Schedules a local test reminder five minutes ahead with a random id from 100000 to 99999998.
 */
using UnityEngine;
using System;

public class NotificationHandler : MonoBehaviour 
{	
	public void sendTestRemindNotification()
	{
		Debug.Log ("sendTestRemindNotification called");
		int not_id = UnityEngine.Random.Range (100000, 99999999);
		
		
		
		TimeSpan when = new TimeSpan (0, 5, 0);
		LocalNotification.SendNotification (not_id, when, "Cat Runner", "This is test remind");
	}	
}
