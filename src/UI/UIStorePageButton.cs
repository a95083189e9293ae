using UnityEngine;

namespace Game.UI
{
	public class UIStorePageButton : MonoBehaviour
	{
		public UIStorePageType TabType;

		private UIMultiSpriteImageButton m_button;

		private void Start()
		{
			m_button = GetComponent<UIMultiSpriteImageButton>();
			UIStoreManager.Instance.OnPageChanged += OnPageChanged;
			// Apply the current page now so the toggle is right before any page change has been
			// raised.
			OnPageChanged(UIStoreManager.Instance.Page);
		}

		private void OnDestroy()
		{
			// The store manager can outlive its tabs, or be gone first when the scene unloads.
			if (UIStoreManager.Instance)
			{
				UIStoreManager.Instance.OnPageChanged -= OnPageChanged;
			}
		}

		private void OnClick()
		{
			UIStoreManager.Instance.Page = TabType;
		}

		private void OnPageChanged(UIStorePageType page)
		{
			m_button.SetToggleStateNoCallback(page == TabType);
		}
	}
}
