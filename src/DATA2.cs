/// <summary>
/// One saved run of data/_TMT02.csv.
/// </summary>
public class DATA2
{
    public string Participant;
    public string Date;
    public string Time;
    public string Part;
    public int NItems;
    public int TotalRT;
    public bool flag_last;
}
