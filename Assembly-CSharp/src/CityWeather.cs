// The city and its three-day weather as the server's city-weather query returns them (JSonManager.ParseCityWeather).
public class CityWeather
{
    public string city;
    public string cityName;
    public string sysTime;
    public string temp1;
    public string temp2;
    public string temp3;
    public string weather1;
    public string weather2;
    public string weather3;
    public string wind1;
    public string wind2;
    public string wind3;
}
