/*
 * Says whether the best record is the highest value or the least.
 */
using UnityEngine;

namespace HyperCasual.User
{
    public enum BestIs
    {
        Highest,
        Least
    }
}
