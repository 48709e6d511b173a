/// <summary>
/// Contract for a road that can spawn a train on request.
/// </summary>
public interface ITrainRoad
{
    void SpawnTrain();
}
