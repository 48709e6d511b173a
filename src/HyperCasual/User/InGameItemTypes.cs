/*
 * String identifiers for in-game item kinds: skin and virtual coin.
 */
using UnityEngine;
using UnityEngine.Internal;

namespace HyperCasual.User
{
    public static class InGameItemTypes
    {
        public const string Skin = "skin";
        public const string VirtualCoin = "virtualcoin";
    }
}
