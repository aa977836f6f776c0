/*
 * Shows one day-program entry. When a BasicDayProgram is set as the binding context, the page
 * fills the name label and wraps the description in a styled HTML page for the web view. If the
 * entry has images, it also builds an image slider and adds it to the layout. Any exception is
 * logged, and the page keeps whatever it had built up to that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelreTo;
using VelreTo.I18n;
using VelreTo.Models;
using System.ComponentModel;
using Xamarin.Forms;
using System.Linq.Expressions;
using DALVEREX.Common;
using Acr.UserDialogs;

namespace DALVEREX.AllInclusive.DayProgram
{
	public partial class DayProgramDetail : DALVEREXContentPage
	{
		public DayProgramDetail()
		{
			InitializeComponent();
			Title = L10n.LocalizeTitle ("DayProgram");
		}
			
		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			try{
				var ig = (BasicDayProgram)BindingContext;
				ActivityName.Text = ig.Name;

				HtmlWebViewSource htmlSource = new HtmlWebViewSource();
				htmlSource.Html = @"<html><head>
								<style>
									div{
										font-family: 'Verdana';
										text-align: justify;
										color: black;
										font-size: 16px;
										}
								</style>
								</head><body><div>" + ig.Description + "</div></body></html>";
				desc.Source = htmlSource;
				// With no images the method returns before any slider is created, so the page
				// shows only the name and description.
				if (ig.Images.Count < 1)
					return;
				var imageList = new List<Image> ();
				for (var i = 0; i <= ig.Images.Count - 1; i++) {
					var img = new Image {
						Source = ImageSource.FromUri(
							new Uri (ig.Images[i].LargeURL)),
						Aspect = Aspect.AspectFill,
						};
					imageList.Add (img);
				}
				// The first image seeds the slider, which is sized to 30% of screen height and the
				// full screen width; for example, a screen height of 800 gives a slider 240 high.
				var slider = new SliderView (imageList.First (), DALVEREXAppCore.ScreenHeight * 0.3, DALVEREXAppCore.ScreenWidth){
					BackgroundColor = Color.White,
					TransitionLength = 200,
					StyleId = "SliderView",
					MinimumSwipeDistance = 0
				};
				// GetRange(1, Count - 1) yields the remaining images; with a single image it is
				// empty, so no more children are added.
				foreach (var item in imageList.GetRange(1, imageList.Count - 1)){
					slider.Children.Add(item); 
				}
				local1.Children.Add(slider);
			}
			catch(Exception ex){
				DALVEREXAppCore.Log ("[OnBindingContextChanged] Exception caught:" + ex.Message);
			}
		}
	}
}
