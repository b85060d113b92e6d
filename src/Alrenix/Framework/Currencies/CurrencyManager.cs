/*
 * Holds the coin balance: it is loaded from save at Awake when the key exists, then raised by each
 * "UpdateCurrency" event's first argument and saved right away.
 */
using Alrenix.Framework.Events;
using Alrenix.Framework.Saving;
using Alrenix.Framework.Utility;

namespace Alrenix.Framework.Currencies
{
	public class CurrencyManager : Singleton<CurrencyManager>
	{
		const string BalanceKey = "CurrencyBalance";
		public int Balance;

		void Awake()
		{
			if (SaveManager.Exists(BalanceKey))
			{
				Balance = SaveManager.Load<int>(BalanceKey);
			}
			SingletonClass<GameEventManager>.Instance.Subscribe("UpdateCurrency", OnUpdateCurrency);
		}

		void OnUpdateCurrency(object sender, GameEventArgs args)
		{
			// Argument 0 must be a boxed int, or the cast throws; a negative amount lowers the
			// balance.
			Balance += (int)args.GetArg(0);
			SaveManager.Save(Balance, BalanceKey);
		}
	}
}
