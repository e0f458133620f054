/*
 * Lays one popup view over a main content view inside a RelativeLayout. Every ShowPopup overload
 * ends in the constraint-based one, which dismisses any current popup first, so only one popup is
 * shown at a time. While a popup is up, the layout and the content are input-transparent.
 * DismissPopup removes the popup and turns input back on.
 */
using System.Linq.Expressions;
using Xamarin.Forms;

namespace FenviLix
{
	public class PopupLayout : ContentView
	{
	    View content;
        View popup;
	    readonly RelativeLayout layout;

	    public PopupLayout ()
	    {
	        base.Content = layout = new RelativeLayout ();
	    }

		public enum PopupLocation {
			Top,
			Bottom
		}

	    /// <summary>
	    /// "new" hides ContentView.Content. Setting it removes the previous view from the layout
	    /// and adds the new one, constrained to this view's Bounds.
	    /// </summary>
	    public new View Content
	    {
	        get { return content; }
	        set {
	            if (content != null) {
	                layout.Children.Remove (content);
	            }

	            content = value;
                layout.Children.Add(content, () => Bounds);
	        }
	    }

        public bool IsPopupActive
        {
            get { return popup != null; }
        }

	    public void ShowPopup (View popupView)
	    {
	        // Centres the popup by its requested size. For example, a 300-wide view with a popup
	        // WidthRequest of 200 gives x = (300 - 200) / 2 = 50.
	        ShowPopup (
	            popupView,
                Constraint.RelativeToParent(p => (base.Width -popup.WidthRequest)/2),
                Constraint.RelativeToParent(p => (base.Height - popup.HeightRequest)/2)
	            );
	    }
		public void ShowPopup(View popupView,View presenter, PopupLocation location,float paddingX=0,float paddingY=0)
		{	
			DismissPopup ();
			popup = popupView;

			Constraint x=null;
			Constraint y=null;


			// Both cases centre the popup horizontally over presenter. Top places the popup's top
			// edge half its HeightRequest above the presenter's top, then moves it up by paddingY
			// more. Bottom places it at the presenter's bottom edge plus paddingY.
			switch (location) {
			case PopupLocation.Top:
				x = Constraint.RelativeToParent ((parent =>  presenter.X +
					(presenter.Width - popup.WidthRequest)/2
					));
				y = Constraint.RelativeToParent ((parent => parent.Y + presenter.Y -  popup.HeightRequest/2-paddingY
					));
				break;
			case PopupLocation.Bottom:
				x = Constraint.RelativeToParent ((parent =>  presenter.X +
					(presenter.Width - popup.WidthRequest)/2
					));
				y = Constraint.RelativeToParent ((parent => parent.Y+ presenter.Y + presenter.Height+paddingY
					));

				break;
			}

			ShowPopup(popupView,x,y);


		}

	    public void ShowPopup (View popupView, Constraint xConstraint, Constraint yConstraint, Constraint widthConstraint = null, Constraint heightConstraint = null)
	    {

			DismissPopup ();
	        popup = popupView;

	        layout.InputTransparent = true;
	        // content must already be set before this call, because it is dereferenced here
	        // without a null check.
	        content.InputTransparent = true;

	        layout.Children.Add (popup, xConstraint, yConstraint, widthConstraint, heightConstraint);

	        layout.ForceLayout ();
	    }

		public void DismissPopup ()
		{
			if (popup != null) {
				layout.Children.Remove (popup);
				popup=null;
			}

			if (layout != null) {
				layout.InputTransparent = false;
			}

			if (content != null) {
				content.InputTransparent = false;
			}


		}

	}
}
