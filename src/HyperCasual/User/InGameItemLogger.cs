/*
 * A lazily created singleton that routes item gains and spends through GetItem, using a signed
 * count where positive means gained and negative means consumed. The consume, skin and coin
 * helpers only reshape their arguments into that call. Two public sets list item types to leave
 * out for gains and for consumes.
 */
using System.Collections.Generic;
namespace HyperCasual.User
{
    public class InGameItemLogger
    {
        private static InGameItemLogger instance;
        public static InGameItemLogger Instance
        {
            get
            {
                // Created on first access; the constructor is private, so this property is the
                // only way to get an instance.
                if (instance == null)
                {
                    instance = new InGameItemLogger();
                }
                return instance;
            }
        }

        /// <summary>
        /// Coin type used by the overloads that take no coin type.
        /// </summary>
        private const string DefaultCoinType = "default";

        private HashSet<string> logOmmitTypeForGet = new HashSet<string>();
        private HashSet<string> logOmmitTypeForConsume = new HashSet<string>();

        private InGameItemLogger()
        {
        }

        public HashSet<string> LogOmmitTypeForGet => logOmmitTypeForGet;
        public HashSet<string> LogOmmitTypeForConsume => logOmmitTypeForConsume;

        public void GetItem(string itemType, string itemId, int count = 1)
        {
            // A zero count is neither a gain nor a consume, so it returns at once.
            if (count == 0)
            {
                return;
            }

            if (count > 0)
            {
                if (!logOmmitTypeForGet.Contains(itemType))
                {
                }
            }
            else
            {
                if (!logOmmitTypeForConsume.Contains(itemType))
                {
                }
            }
        }

        public void ConsumeItem(string itemType, string itemId, int count = 1)
        {
            // Negates the count: ConsumeItem("gem", "x", 3) calls GetItem with -3 and takes the
            // consume branch.
            GetItem(itemType, itemId, -count);
        }

        public void GetSkin(string skinId)
        {
            GetItem(InGameItemTypes.Skin, skinId, 1);
        }

        public void GetVirtualCoin(int coin)
        {
            GetVirtualCoin(DefaultCoinType, coin);
        }
        public void GetVirtualCoin(string coinType, int coin)
        {
            GetItem(InGameItemTypes.VirtualCoin, coinType, coin);
        }

        public void ConsumeVirtualCoin(int coin)
        {
            // ConsumeVirtualCoin(5) becomes GetItem("virtualcoin", "default", -5).
            GetVirtualCoin(DefaultCoinType, -coin);
        }
        public void ConsumeVirtualCoin(string coinType, int coin)
        {
            GetVirtualCoin(coinType, -coin);
        }
    }
}
