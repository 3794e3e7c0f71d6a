/*
 * Five-star rating control that keeps one rating from 1 to 5, shows it by filling that many star
 * images, and sends it to the server. A tap on a star sets the rating, redraws and stores it at
 * once, while SetRating only clamps and redraws without storing. Storing needs an object UID given
 * through SetObjectUID first; without one the request is skipped and an error is logged. Each
 * store reuses the same dataRequest instance.
 */
using System;
using Xamarin.Forms;

namespace norriTo
{
	public partial class ViewRating : ContentView
	{
		/// <summary>
		/// Starts at 1, so an untouched control shows and stores one star.
		/// </summary>
		private int intRating = 1;
		private string strObjectUID = "";

		private ClassUtils _utils = new ClassUtils();
		private DataHandler _dh = new DataHandler();
		private dataRequest _req = new dataRequest();
		private dataResult _res = new dataResult();

		public ViewRating ()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Redraws the stars from the current rating without contacting the server.
		/// </summary>
		public void InitializeData()
		{
			DisplayStarImages();
		}

		public void SetRating(int _rating)
		{
			_utils.HandleLogMsg("ViewRating:SetRating... "+_rating.ToString(), enuErrMsgType.Info);
            // Only 1 to 5 is kept; anything else falls back to 1, e.g. 0 or 7 shows one star.
            if (_rating > 0 && _rating < 6)
			{
				intRating = _rating;
			}else{
				intRating = 1;
			}
			DisplayStarImages();
		}

		public void SetObjectUID(string _objectUID)
		{
			strObjectUID = _objectUID;
		}

		public void DisplayStarImages()
		{
			// Stars up to intRating get the filled image and the rest the empty one, e.g. 3 fills
			// the first three; a value outside 1 to 5 would leave the images unchanged, but the
			// setters here keep it in range.
			switch (intRating) {
				case 1:
					imgButtonRating1.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating2.Source = ImageSource.FromFile("rating_star_empty.png");
					imgButtonRating3.Source = ImageSource.FromFile("rating_star_empty.png");
					imgButtonRating4.Source = ImageSource.FromFile("rating_star_empty.png");
					imgButtonRating5.Source = ImageSource.FromFile("rating_star_empty.png");
					break;
				case 2:
					imgButtonRating1.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating2.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating3.Source = ImageSource.FromFile("rating_star_empty.png");
					imgButtonRating4.Source = ImageSource.FromFile("rating_star_empty.png");
					imgButtonRating5.Source = ImageSource.FromFile("rating_star_empty.png");
					break;
				case 3:
					imgButtonRating1.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating2.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating3.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating4.Source = ImageSource.FromFile("rating_star_empty.png");
					imgButtonRating5.Source = ImageSource.FromFile("rating_star_empty.png");
					break;
				case 4:
					imgButtonRating1.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating2.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating3.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating4.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating5.Source = ImageSource.FromFile("rating_star_empty.png");
					break;
				case 5:
					imgButtonRating1.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating2.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating3.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating4.Source = ImageSource.FromFile("rating_star_filled.png");
					imgButtonRating5.Source = ImageSource.FromFile("rating_star_filled.png");
					break;

			}
		}

		public async void StoreRatingOnServer()
		{
			// An object UID of only whitespace also counts as unset.
			if (strObjectUID.Trim() == "")
			{
				_utils.HandleLogMsg("ViewRating:StoreRatingOnServer... Error: strObjectUID is not set!", enuErrMsgType.Info);
            	return;
			}
			// send a request
			_req.strType = "R0401";
			_req.strObjectUID = strObjectUID;
			_req.intRating = intRating;
			_req.strUUID = System.Guid.NewGuid().ToString();
			_req.clsPerson = ClassGlobal.UserDetails;
			// Callers do not await this async void method, so a tap returns before the server
			// answers.
			_res = await _dh.RequestGenericResponse(_req);
		}

		void OnTapRatingImage1(object sender, System.EventArgs e)
		{
			// Logs the rating held before this tap, since the log runs before the assignment.
			_utils.HandleLogMsg("ViewRating:OnTapRatingImage1... "+intRating.ToString(), enuErrMsgType.Info);
			intRating = 1;
			DisplayStarImages();
			StoreRatingOnServer();
		}

		void OnTapRatingImage2(object sender, System.EventArgs e)
		{
			_utils.HandleLogMsg("ViewRating:OnTapRatingImage2... "+intRating.ToString(), enuErrMsgType.Info);
			intRating = 2;
			DisplayStarImages();
			StoreRatingOnServer();
		}

		void OnTapRatingImage3(object sender, System.EventArgs e)
		{
			_utils.HandleLogMsg("ViewRating:OnTapRatingImage3... "+intRating.ToString(), enuErrMsgType.Info);
			intRating = 3;
			DisplayStarImages();
			StoreRatingOnServer();
		}

		void OnTapRatingImage4(object sender, System.EventArgs e)
		{
			_utils.HandleLogMsg("ViewRating:OnTapRatingImage4... "+intRating.ToString(), enuErrMsgType.Info);
			intRating = 4;
			DisplayStarImages();
			StoreRatingOnServer();
		}

		void OnTapRatingImage5(object sender, System.EventArgs e)
		{
			_utils.HandleLogMsg("ViewRating:OnTapRatingImage5... "+intRating.ToString(), enuErrMsgType.Info);
			intRating = 5;
			DisplayStarImages();
			StoreRatingOnServer();
		}
	}
}
