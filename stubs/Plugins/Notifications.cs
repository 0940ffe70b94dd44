// Stands in for Android Native Notifications by Area730 (namespace Area730.Notifications): nothing is shown;
// scheduled notifications are kept in AndroidNotifications.Scheduled.
using System;
using System.Collections.Generic;

namespace Area730.Notifications
{
	public class Notification
	{
		public int Id;
		public string Title;
		public string Body;
		public TimeSpan Delay;
		public string SmallIcon;
		public string LargeIcon;
		public int Defaults;
		public bool AutoCancel;
		public bool AlertOnlyOnce;
	}

	public class NotificationBuilder
	{
		private readonly Notification notification;

		public NotificationBuilder(int id, string title, string body)
		{
			notification = new Notification { Id = id, Title = title, Body = body };
		}

		public NotificationBuilder setDelay(TimeSpan delay)
		{
			notification.Delay = delay;
			return this;
		}

		public NotificationBuilder setSmallIcon(string iconName)
		{
			notification.SmallIcon = iconName;
			return this;
		}

		public NotificationBuilder setLargeIcon(string iconName)
		{
			notification.LargeIcon = iconName;
			return this;
		}

		public NotificationBuilder setDefaults(int defaults)
		{
			notification.Defaults = defaults;
			return this;
		}

		public NotificationBuilder setAutoCancel(bool autoCancel)
		{
			notification.AutoCancel = autoCancel;
			return this;
		}

		public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce)
		{
			notification.AlertOnlyOnce = alertOnlyOnce;
			return this;
		}

		public Notification build()
		{
			return notification;
		}
	}

	public static class AndroidNotifications
	{
		// The notifications scheduled and not cancelled, in the order they were scheduled.
		public static readonly List<Notification> Scheduled = new List<Notification>();

		public static void scheduleNotification(Notification notification)
		{
			// The delay and icons are never acted on here, whereas the real plugin hands the
			// notification to Android to show once its delay has passed.
			Scheduled.Add(notification);
		}

		public static void cancelAll()
		{
			Scheduled.Clear();
		}
	}
}
