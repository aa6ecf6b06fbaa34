/*
 * Keeps two lists of pack views, purchased and not purchased, and mirrors every change into a
 * scroll: the vertical grid holds unpurchased packs and the horizontal strip purchased ones.
 * SetStart must run first, since it hands both lists to the scrolls and every other method calls
 * those scroll controllers. Each removal from a list is paired with that scroll's Remove, and each
 * addition with LoadPackGrid.
 */
namespace Pics.Controllers.Main
{
	using System.Collections.Generic;
	using Pics.Controllers.Scroll;
	using Pics.Models;
	using Pics.Views;

	public class PackagesController : UnitySingleton<PackagesController>
	{
		private readonly List<PackView> _notPurchasedPack = new List<PackView>();
		private readonly List<PackView> _purchasedPack = new List<PackView>();

		private ScrollVerticalGridPackController _scrollController;
		private ScrollHorizontalPackController _purchasedScrollController;
		
		private readonly int _countOneStepPacks = 20;

		public void SetStart(ScrollVerticalGridPackController scrollController,
			ScrollHorizontalPackController purcahsedScrollController)
		{
			_scrollController = scrollController;
			_purchasedScrollController = purcahsedScrollController;

			_scrollController.SetListControllers(_notPurchasedPack);
			_purchasedScrollController.SetListControllers(_purchasedPack);
		}

		public void SetPanel(Pack pack)
		{
			UpdatePack(pack);
		}

		/// <summary>
		/// Moves a visible pack to the list matching its Purchased flag and skips hidden ones. A
		/// view already in the right list is left alone, so repeated calls add no duplicates.
		/// </summary>
		public void UpdatePack(Pack pack)
		{
			if (pack.Hidden)
			{
				return;
			}

			if (pack.Purchased)
			{
				if (!_purchasedPack.Contains(pack.PackView))
				{
					if (_notPurchasedPack.Contains(pack.PackView))
					{
						_notPurchasedPack.Remove(pack.PackView);
						_scrollController.Remove();
					}

					_purchasedPack.Add(pack.PackView);
					_purchasedScrollController.LoadPackGrid(pack.PackView);
				}

				return;
			}

			if (!_notPurchasedPack.Contains(pack.PackView))
			{
				if (_purchasedPack.Contains(pack.PackView))
				{
					_purchasedPack.Remove(pack.PackView);
					_purchasedScrollController.Remove();
				}

				_notPurchasedPack.Add(pack.PackView);
				_scrollController.LoadPackGrid(pack.PackView);
			}
		}

		/// <summary>
		/// Unlike UpdatePack, this moves the view without membership checks, so the caller must
		/// know it sits in the unpurchased list.
		/// </summary>
		public void BuyPackages(Pack pack)
		{
			_notPurchasedPack.Remove(pack.PackView);
			_scrollController.Remove();

			_purchasedPack.Add(pack.PackView);
			_purchasedScrollController.LoadPackGrid(pack.PackView);
		}

		public void ReturnPack(Pack pack)
		{
			_purchasedPack.Remove(pack.PackView);
			_purchasedScrollController.Remove();

			_notPurchasedPack.Add(pack.PackView);
			_scrollController.LoadPackGrid(pack.PackView);
		}

		/// <summary>
		/// Returns null when nothing is purchased.
		/// </summary>
		public Pack GetFirstPurchasedPack()
		{
			return _purchasedPack.Count > 0 ? _purchasedPack[0].Packages : null;
		}
		
		/// <summary>
		/// Takes the view out of the list chosen by its Purchased flag, if it has a view, then
		/// flips Hidden and lets the pack create or delete its view.
		/// </summary>
		public void Hidden(Pack pack)
		{
			if (pack.PackView != null)
			{
				if (pack.Purchased)
				{
					_purchasedPack.Remove(pack.PackView);
					_purchasedScrollController.Remove();
				}
				else
				{
					_notPurchasedPack.Remove(pack.PackView);
					_scrollController.Remove();
				}
			}

			pack.Hidden = !pack.Hidden;
			pack.CreatedOrDeleteView();
		}

		public void Remove(Pack pack)
		{
			if (_purchasedPack.Contains(pack.PackView))
			{
				_purchasedPack.Remove(pack.PackView);
				_purchasedScrollController.Remove();
				return;
			}

			if (_notPurchasedPack.Contains(pack.PackView))
			{
				_notPurchasedPack.Remove(pack.PackView);
				_scrollController.Remove();
			}
		}

		/// <summary>
		/// Moves or inserts the view at index 0. Only the list order changes, and the scroll is not
		/// notified.
		/// </summary>
		public void SetFirst(Pack pack)
		{
			if (_purchasedPack.Contains(pack.PackView))
			{
				_purchasedPack.Remove(pack.PackView);
			}

			_purchasedPack.Insert(0, pack.PackView);
		}
	}
}
