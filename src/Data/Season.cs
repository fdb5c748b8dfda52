namespace Data
{
    public enum Season
    {
        None, Halloween, Christmas
    }

    public enum Weather
    {
        Clear, Rain, Foggy, Fall, Snow
    }
}
