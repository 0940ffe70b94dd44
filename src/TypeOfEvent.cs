// Type of a map event (GameEvent.EventTypeID); Exchange and Siege are also the ids of their map objects (Storage.GetEventObject).
public enum TypeOfEvent
{
	Hire = 1,
	Exchange = 2,
	Siege = 3,
	Revolt = 4
}
