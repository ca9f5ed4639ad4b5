/// <summary>
/// An entry of a weighted random pick; only entries with a weight above zero can be picked.
/// </summary>
public interface IWeighted
{
    int GetWeight();
}
