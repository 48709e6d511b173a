/*
 * Map object with a crash hook that does nothing by default.
 */
using Dralavel;

public class BaseSide : MapObject
{
    public virtual void OnCrash() {}
}
