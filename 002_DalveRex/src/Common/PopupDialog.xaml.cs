/*
 * Holds a content page that stores a title and a message, plus a PopupLayout view that overlays a
 * popup on its content. PopupLayout keeps the content and at most one popup as children of a
 * single RelativeLayout. Showing a popup first dismisses any current one, then blocks input to the
 * content until DismissPopup restores it.
 */
using System.Collections.Generic;

using Xamarin.Forms;
namespace DALVEREX.Common{
	public class PopupDialog : ContentPage
	{
		PopupLayout _popupLayout;

		public PopupDialog (string title, string msg)
		{
			this.Title = title;
			this.Message = msg;
		}

		string Message{ get; set; }

		protected override void OnAppearing ()
		{
			InitView ();
		}

		void InitView()
		{
			var label = new Label () { Text = Message };
			var button = new Button () { Text = "OK" };
			button.Clicked += (s, e) =>{
				if (_popupLayout.IsPopupActive)
					_popupLayout.DismissPopup ();
			};
			StackLayout popup;
			popup = new StackLayout {
				WidthRequest = 250,
				HeightRequest = 400,
				BackgroundColor = Color.White,
				Children = { button, label }
			};
		}
	}

public class PopupLayout : ContentView
{
		View content;
		View popup;
		readonly RelativeLayout layout;
		public PopupLayout ()
		{
			// The base Content is set once to the RelativeLayout; the new Content property below
			// places user content inside that layout instead.
			base.Content = layout = new RelativeLayout ();
		}

		public new View Content{ 
			get{ return content;}
			set{
				if (content != null)
					layout.Children.Remove (content);
				content = value;
				// A replaced content view is removed first, so only one content child exists; it
				// is constrained to this view's Bounds.
				layout.Children.Add (content, () => Bounds);
			}
		}

		public bool IsPopupActive { 
			get{ return popup != null; }
		}

		public void ShowPopup( View popupView ){
			// Centres the popup from its requested size; for example, a 250-wide popup in a
			// 400-wide layout gets x = (400 - 250) / 2 = 75.
			ShowPopup( popupView, xConstraint: Constraint.RelativeToParent (p => (Width - popup.WidthRequest) / 2),
				yConstraint: Constraint.RelativeToParent (p => (Height - popup.HeightRequest) / 2));	
		}

		public void ShowPopup( View popupView, Constraint xConstraint, Constraint yConstraint, Constraint widthConstraint= null, Constraint heightConstraint = null){
			DismissPopup ();
			popup = popupView;
			layout.InputTransparent = false; 
			// Content must already be set, because its input is switched off here while the popup
			// receives touches.
			content.InputTransparent = true;
			layout.Children.Add (popup, xConstraint: xConstraint, yConstraint: yConstraint, widthConstraint: widthConstraint, heightConstraint: heightConstraint);
			layout.ForceLayout ();
		}

		public enum PopupLocation {
			Top, Bottom
		}
		public void ShowPopup( View popupView, View presenter, PopupLocation location, float paddingX = 0, float paddingY = 0 ){
			DismissPopup ();
			popup = popupView;
			Constraint xConstraint = null;
			Constraint yConstraint = null;
			switch (location) {
			case PopupLocation.Bottom:
					// Below the presenter: horizontally centred on it, with the popup's top edge
					// at the presenter's bottom plus paddingY.
					xConstraint = Constraint.RelativeToParent (parent => presenter.X + (presenter.Width - popup.WidthRequest) / 2);
					yConstraint = Constraint.RelativeToParent (parent => parent.Y + presenter.Y + presenter.Height + paddingY);
				break;
			case PopupLocation.Top:
					xConstraint = Constraint.RelativeToParent (parent => presenter.X + (presenter.Width - popup.WidthRequest) / 2);
					// Above the presenter: horizontally centred, with the top edge half the popup
					// height above the presenter's top, so the popup's middle sits paddingY above
					// that top.
					yConstraint = Constraint.RelativeToParent (parent => parent.Y + presenter.Y - (popup.HeightRequest / 2) - paddingY);
				break;
			}
			ShowPopup (popupView, xConstraint: xConstraint, yConstraint: yConstraint);

		}
		/// <summary>
		/// Can be called with no popup shown; it still re-enables input on the layout and, if set,
		/// the content.
		/// </summary>
		public void DismissPopup( )
		{
			if (popup != null) {
				layout.Children.Remove( popup );
				popup = null;
			}
			layout.InputTransparent = false;
			if(content != null)
				content.InputTransparent = false;
		}
	}
		
}
