// The map code's name of a city's state: the same enum as Enums.CityStatus
// (NotAvaliable = Disabled, Avaliable = Available, Captured, Riot).
global using BuildingStatus = Enums.CityStatus;
