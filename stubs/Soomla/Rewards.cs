// Stand-in for the outside Soomla store SDK (not rebuilt): rewards, each given once. Ownership is
// kept by reward id in the in-memory store, so it lasts until the engine is cleared.
namespace Soomla.Store
{
	/// <summary>
	/// 一度だけ配られる報酬
	/// </summary>
	public abstract class Reward
	{
		public string ID { get; private set; }
		public string Name { get; private set; }

		/// <summary>
		/// 同じ ID の報酬がすでに配られていれば true
		/// </summary>
		public bool Owned
		{
			get { return StoreState.OwnedRewards.Contains(ID); }
		}

		protected Reward(string id, string name)
		{
			ID = id;
			Name = name;
		}

		/// <summary>
		/// 報酬を配る。配り済みなら何もせず false
		/// </summary>
		public bool Give()
		{
			if (Owned)
			{
				return false;
			}
			// Marked owned only after the item was given, so an unknown item id leaves it unowned.
			giveInner();
			StoreState.OwnedRewards.Add(ID);
			return true;
		}

		protected abstract void giveInner();
	}

	/// <summary>
	/// アイテム(通貨など)を Amount だけ配る報酬
	/// </summary>
	public class VirtualItemReward : Reward
	{
		public string AssociatedItemId { get; private set; }
		public int Amount { get; private set; }

		public VirtualItemReward(string rewardId, string name, string associatedItemId, int amount)
			: base(rewardId, name)
		{
			AssociatedItemId = associatedItemId;
			Amount = amount;
		}

		protected override void giveInner()
		{
			StoreInventory.GiveItem(AssociatedItemId, Amount);
		}
	}
}
