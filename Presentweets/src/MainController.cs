/*
 * Central singleton that ties the add-in together. It loads and saves settings and account logins
 * as XML files under the user's application data folder, and it queues network requests on a
 * background requests manager. When a slideshow starts on slide 1, it queues an announcement post.
 * Each time a slide shows for the first time in that run, it takes every [twitter]...[/twitter]
 * block from the slide's notes and queues it as a status update. Results come back through
 * handlers registered in the constructor; these report status, retry a failed announcement, put
 * shortened links into the insertion form or show the avatar.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using CommonUtilities.OAuth;
using System.Threading;
using Presentweets;
using CommonUtilities.TwitterAPI;
using CommonUtilities.RequestManager;
using Microsoft.Office.Interop.PowerPoint;
using Presentweets.Exceptions;
using System.Globalization;
using CommonUtilities;
using System.Text.RegularExpressions;
using System.Drawing;


namespace Presentweets
{
    public class MainController
    {
		PreferencesForm preferencesForm;

        /// <summary>
        /// Creates the single controller on first access, so the constructor's file loading and
        /// thread start happen only when some caller first needs the controller.
        /// </summary>
        public static MainController Instance
        {
            get
            {
                if (instance == null)
                    instance = new MainController();
                return instance;
            }
        }

		public Configuration GlobalConfiguration { get; set; }
		public AuthenticatedUsers AuthenticatedUsers { get; private set; }
		public BitLyAuthenticatedUsers BitLyAuthenticatedUsers { get; private set; }
		public string CurrentlyLoggedInUser { get; private set; }
		public string CurrentlyBitLyLoggedInUser { get; private set; }
		public int CurrentSlideIndex { get; private set; }
		public Microsoft.Office.Interop.PowerPoint.Application Application { get; set; }

		/// <summary>
		/// Backing field for Instance; it stays null until the first access.
		/// </summary>
		private static MainController instance;
		/// <summary>
		/// IDs of the slides already posted from in the current slideshow, so a slide shown again
		/// does not post twice; NewSlideShowHandler clears it.
		/// </summary>
		private IList<int> visitedSlideIDs;
		public static string ApplicationDataDirectory;
		public static string ConfigurationFile;
		public static string AuthenticationDataFile;
		public static string BitLyAuthenticationDataFile;
		RequestsManager requestsManager;
		/// <summary>
		/// Guards the copy of the help file, so two ShowHelp threads never write the same file at
		/// once.
		/// </summary>
		Object copyHelpLock; 
		/// <summary>
		/// Links each pending shortening request to the form that asked for it, so the success
		/// handler knows which form gets the short link.
		/// </summary>
		IDictionary<ShortenURLRequest, TweetInsertionForm> shorteningRequests;
		/// <summary>
		/// Kept so the status handlers can tell the announcement apart from note posts by
		/// reference, and handle its result on its own.
		/// </summary>
		UpdateStatusRequest promotionalTweetRequest;
		/// <summary>
		/// The presentation the announcement is for, and whether its one new attempt is queued.
		/// </summary>
		Presentation promotionalTweetPresentation;
		bool promotionalTweetRetried;
		InformativeMessagesManager messagesManager;

		/// <summary>
		/// Builds the file paths once, before any instance exists; all three files sit in one
		/// folder under the roaming application data directory.
		/// </summary>
		static MainController()
		{
			ApplicationDataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Presentweets");
			ConfigurationFile = ApplicationDataDirectory + Path.DirectorySeparatorChar + "Config.xml";
			AuthenticationDataFile = ApplicationDataDirectory + Path.DirectorySeparatorChar + "AuthenticationData.xml";
			BitLyAuthenticationDataFile = ApplicationDataDirectory + Path.DirectorySeparatorChar + "BitLyAuthenticationData.xml";
		}

        /// <summary>
		/// Displays a message to the user if he has allowed it in the configuration options.
        /// </summary>
        /// <param name="message"></param>
		private void ShowMessage(string message)
		{
			// Messages are dropped silently when status display is switched off.
			if (GlobalConfiguration.DisplayTweetStatus)
				messagesManager.QueueMessage(message, 4000);
		}

		private MainController ()
        {
			GlobalConfiguration = new Configuration ();
			AuthenticatedUsers = new AuthenticatedUsers();
			this.BitLyAuthenticatedUsers = new BitLyAuthenticatedUsers();
			visitedSlideIDs = new List<int>();
			this.shorteningRequests = new Dictionary<ShortenURLRequest, TweetInsertionForm>();
			this.requestsManager = new RequestsManager();
			this.copyHelpLock = new Object();
			// Configure must run before the request thread starts, because it may replace
			// GlobalConfiguration, whose UICulture is then given to that thread.
			this.Configure();
			this.preferencesForm = new PreferencesForm();
			this.messagesManager = new InformativeMessagesManager();
			// Handlers are registered before the request thread starts, so results for requests
			// queued later reach these methods.
			this.requestsManager.AddSuccessfulRequestEventHandler(typeof(UpdateStatusRequest), successfulUpdateStatusHandler);
			this.requestsManager.AddFailedRequestEventHandler(typeof(UpdateStatusRequest), failedUpdateStatusHandler);
			this.requestsManager.AddSuccessfulRequestEventHandler(typeof(ShortenURLRequest), successfulShortenURLHandler);
			this.requestsManager.AddSuccessfulRequestEventHandler(typeof(RetrieveAvatarRequest), successfulRetrieveAvatarHandler);
			this.requestsManager.AddFailedRequestEventHandler(typeof(ShortenURLRequest), failedShortenURLHandler);

			/* Creating a new thread is necessary to avoid the dreaded exception 
			 * "Running Code on a Thread That Does Not Pump Messages Using a 
			 * WindowsFormsSynchronizationContext Object Is Unsupported" as noted here:
			 * 
			 * http://www.netomatix.com/CodeSamples/SampleDetail.aspx?NodeID=NETOMATIX_20090809_004
			 */
			Thread requestsManagerRun = new Thread (requestsManager.Run);
			// Gives the request thread the configured UI culture, so resource strings produced on
			// that thread use the user's language.
			requestsManagerRun.CurrentUICulture = new CultureInfo (GlobalConfiguration.UICulture);
			requestsManagerRun.Start ();
        }

		public void ShowConfigurationDialog ()
		{
			// The dialog runs on its own STA thread, as Windows Forms dialogs require, so it does
			// not block the caller. The NativeWindow wraps PowerPoint's window handle so that
			// window owns the modal dialog; the handle is released after the dialog closes.
			Thread newThread = new Thread(() =>
			{
				NativeWindow owner = new NativeWindow();
				owner.AssignHandle(new IntPtr(Application.HWND));
				preferencesForm.ShowDialog(owner);
				owner.ReleaseHandle();
			});
			newThread.CurrentUICulture = new CultureInfo(GlobalConfiguration.UICulture);
			newThread.SetApartmentState(ApartmentState.STA);
			newThread.Start();
		}

        /// <summary>
		/// It will try to write the part of the configuration related to the last logged in
		/// user.
        /// </summary>
        /// <param name="screenName"></param>
        /// <exception cref="SaveGlobalOptionsFileException">Thrown if there was a problem writting
        /// the part of the configuration related to the last logged in user.</exception>
		public void SetCurrentlyLoggedInUser(string screenName)
		{
			// The in-memory user is set before the write. If saving fails, the error is shown in a
			// message box and the new user stays in effect for this session, but it is not stored.
			try
			{
				this.CurrentlyLoggedInUser = screenName;
				GlobalConfiguration.LastLoggedInUser = screenName;
				WriteCurrentConfiguration();
			}
			catch (SaveGlobalOptionsFileException e)
			{
				MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_CONFIGURATION_FILE + ": " + e.Message);
			}
		}

        /// <summary>
		/// It will try to write the part of the configuration related to the last logged in
		/// bit.ly user.
        /// </summary>
        /// <param name="userName"></param>
        /// <exception cref="SaveGlobalOptionsFileException">Thrown if there was a problem writting
        /// the part of the configuration related to the last logged in bit.ly user.</exception>
		public void SetCurrentlyBitLyLoggedInUser(string userName)
		{
			try
			{
				// Works the same way as SetCurrentlyLoggedInUser, but for the link-shortening
				// account.
				this.CurrentlyBitLyLoggedInUser = userName;
				GlobalConfiguration.LastBitLyLoggedInUser = userName;
				WriteCurrentConfiguration();
			}
			catch (SaveGlobalOptionsFileException e)
			{
				MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_CONFIGURATION_FILE + ": " + e.Message);
			}
		}

        /// <exception cref="Exception">If there is no user logged in, an <c>Exception</c> will be thrown.</exception>
        /// <exception cref="ArgumentException">It tweetText has length longer than 140, 
        /// an <c>ArgumentException</c> will be thrown.</exception>
        public void UploadTweet(string tweetText)
		{
			AuthenticatedUser user;

			// EndString is appended to every post and counted in the limit. With a 10-character
			// EndString, a 130-character text gives 140 and is queued, while 131 gives 141 and
			// throws. The post itself is sent later by the request thread, and its outcome reaches
			// the update-status handlers.
			if (CurrentlyLoggedInUser == null)
				throw new Exception(Properties.Resources.NO_TWITTER_USER_AUTHENTICATED);
			else if (tweetText.Length + GlobalConfiguration.EndString.Length > 140)
				throw new System.ArgumentException(Properties.Resources.TWEET_TEXT_LONGER_THAN_140);
			else
			{
				// Uses the stored token pair of the current user, so that user's data must have
				// been loaded or added beforehand.
				user = AuthenticatedUsers.GetUser(CurrentlyLoggedInUser);
				requestsManager.NewRequest(
						new UpdateStatusRequest(
									tweetText + GlobalConfiguration.EndString,
									Properties.OAuthCredentials.CONSUMER_KEY,
									Properties.OAuthCredentials.CONSUMER_SECRET,
									user.OAuthData.Token,
									user.OAuthData.TokenSecret)
											);
			}
		}

        /// <exception cref="SaveGlobalOptionsFileException">A <code>SaveGlobalOptionsFileException</code>
        /// exception is thrown if there was an internal IO problem.</exception>
        public void WriteCurrentConfiguration()
		{
			StreamWriter sw = null;
			try
			{
				// Creates the folder on first save. The StreamWriter then replaces any existing
				// file.
				if (!Directory.Exists(MainController.ApplicationDataDirectory))
					Directory.CreateDirectory(MainController.ApplicationDataDirectory);
				sw = new StreamWriter(MainController.ConfigurationFile);

				Configuration.Write(GlobalConfiguration, sw.BaseStream);

				sw.Close();
				sw.Dispose();
			}
			catch (System.IO.IOException e)
			{
                if (sw != null) sw.Dispose();
				throw new SaveGlobalOptionsFileException (e.Message);
			}
		}

		#region Authentication and Configuration Data Management

		/// <summary>
		/// The order matters: LoadGlobalOptions checks the remembered users against the account
		/// lists, so both lists must be loaded first.
		/// </summary>
		private void Configure()
		{
			LoadAuthenticationData();
			LoadBitLyAuthenticationData();
			LoadGlobalOptions();
		}
		/// <summary>
		/// Returns true when the file was read. On any failure it returns false after writing a
		/// fresh default configuration.
		/// </summary>
		private bool LoadGlobalOptions()
		{
			StreamReader reader = null;
			try 
			{
				reader = new StreamReader (ConfigurationFile);
				GlobalConfiguration = Configuration.Read (reader.BaseStream);
				reader.Close ();

                // A remembered user whose login is no longer in the account list is forgotten, so
                // CurrentlyLoggedInUser never names a user without tokens.
                if (GlobalConfiguration.LastLoggedInUser == null)
                    CurrentlyLoggedInUser = null;
                else
                {
                    if (AuthenticatedUsers.GetUser(GlobalConfiguration.LastLoggedInUser) != null)
                        CurrentlyLoggedInUser = GlobalConfiguration.LastLoggedInUser;
					else
					{
						GlobalConfiguration.LastLoggedInUser = null;
						CurrentlyLoggedInUser = null;
					}
                }
				if (GlobalConfiguration.LastBitLyLoggedInUser == null)
					CurrentlyBitLyLoggedInUser = null;
				else
				{
					if (this.BitLyAuthenticatedUsers.GetUser(GlobalConfiguration.LastBitLyLoggedInUser) != null)
						CurrentlyBitLyLoggedInUser = GlobalConfiguration.LastBitLyLoggedInUser;
					else
					{
						GlobalConfiguration.LastBitLyLoggedInUser = null;
						CurrentlyBitLyLoggedInUser = null;
					}
				}
				// Switches the calling thread to the saved language, so later resource lookups on
				// it use that language.
				Thread.CurrentThread.CurrentUICulture = new CultureInfo (GlobalConfiguration.UICulture);
				return true;
			}
			catch (Exception)
			{
				// Fallback for a missing or unreadable file: defaults, using the system's
				// two-letter language when it is supported, are saved at once, so the next start
				// finds a file. Both current users stay null.
				GlobalConfiguration = new Configuration();
				string systemLanguage = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
				if (SupportedLanguages.IsSupportedLanguage(systemLanguage))
				{
					GlobalConfiguration.UICulture = systemLanguage;
				}

                try
                {
                    WriteCurrentConfiguration();
                }
                catch (SaveGlobalOptionsFileException e)
                {
                    MessageBox.Show(Properties.Resources.COULD_NOT_SAVE_CONFIGURATION_FILE + ": " + e.Message);
                }
				return false;
			}
			finally 
			{
				if (reader != null)
					reader.Dispose ();	
			}
		}

		/// <summary>
		/// Returns true when the Twitter logins were read. Otherwise it starts with an empty list
		/// and tries to save it; errors while saving are swallowed, and false is returned in both
		/// cases.
		/// </summary>
		private bool LoadAuthenticationData()
		{
			StreamReader sr = null;
			try 
			{
				sr = new StreamReader(AuthenticationDataFile);
				AuthenticatedUsers = CommonUtilities.TwitterAPI.AuthenticatedUsers.Read(sr.BaseStream);
				sr.Close();

				return true;
			}
			catch (Exception)
			{
				AuthenticatedUsers = new CommonUtilities.TwitterAPI.AuthenticatedUsers();

				StreamWriter sw = null;

				try
				{
					if (!Directory.Exists(ApplicationDataDirectory))
						Directory.CreateDirectory(ApplicationDataDirectory);
					sw = new StreamWriter(AuthenticationDataFile);

					CommonUtilities.TwitterAPI.AuthenticatedUsers.Write(AuthenticatedUsers, sw.BaseStream);

					sw.Close();
				}
				catch (Exception)
				{
                    if (sw != null) sw.Dispose();
				}
				return false;
			}
			finally 
			{
				if (sr != null)
					sr.Dispose ();	
			}
		}

		/// <summary>
		/// Same load-or-create flow as LoadAuthenticationData, for the bit.ly logins file.
		/// </summary>
		private bool LoadBitLyAuthenticationData()
		{
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(BitLyAuthenticationDataFile);
				this.BitLyAuthenticatedUsers = Presentweets.BitLyAuthenticatedUsers.Read(sr.BaseStream);
				sr.Close();

				return true;
			}
			catch (Exception)
			{
				this.BitLyAuthenticatedUsers = new BitLyAuthenticatedUsers();

				StreamWriter sw = null;

				try
				{
					if (!Directory.Exists(ApplicationDataDirectory))
						Directory.CreateDirectory(ApplicationDataDirectory);
					sw = new StreamWriter(BitLyAuthenticationDataFile);

					Presentweets.BitLyAuthenticatedUsers.Write(this.BitLyAuthenticatedUsers, sw.BaseStream);

					sw.Close();
				}
				catch (Exception)
				{
                    if (sw != null) sw.Dispose();
				}
				return false;
			}
			finally
			{
				if (sr != null)
					sr.Dispose();
			}
		}

		
		/// <exception cref="SaveTwitterAuthenticationDataException">A 
		/// <code>SaveTwitterAuthenticationDataException</code> exception is thrown if there was an internal IO problem.</exception>
        public void WriteAuthenticationData()
		{
			StreamWriter sw = null;
			try 
			{
				if (!Directory.Exists(MainController.ApplicationDataDirectory))
					Directory.CreateDirectory(MainController.ApplicationDataDirectory);
				sw = new StreamWriter(MainController.AuthenticationDataFile);

                CommonUtilities.TwitterAPI.AuthenticatedUsers.Write(AuthenticatedUsers, sw.BaseStream);

				sw.Close();
				sw.Dispose();
			}
            catch (System.IO.IOException e)
			{
                if (sw != null) sw.Dispose();
				throw new SaveTwitterAuthenticationDataException (e.Message);
			}
		}

        /// <exception cref="SaveBitLyAuthenticationDataException">A 
		/// <code>SaveBitLyAuthenticationDataException</code>
        /// exception is thrown if there was an internal IO problem.</exception>
		public void WriteBitLyAuthenticationData()
		{
			StreamWriter sw = null;
			try
			{
				if (!Directory.Exists(MainController.ApplicationDataDirectory))
					Directory.CreateDirectory(MainController.ApplicationDataDirectory);
				sw = new StreamWriter(MainController.BitLyAuthenticationDataFile);

				Presentweets.BitLyAuthenticatedUsers.Write(this.BitLyAuthenticatedUsers, sw.BaseStream);

				sw.Close();
				sw.Dispose();
			}
			catch (System.IO.IOException e)
			{
				if (sw != null) sw.Dispose();
				throw new SaveBitLyAuthenticationDataException(e.Message);
			}
		}
		#endregion
		#region Event handlers

		/// <summary>
		/// Nothing happens unless posting is enabled and a Twitter user is logged in. Each slide ID
		/// is recorded on first show, so going back to a slide posts nothing more.
		/// </summary>
		public void NextSlideHandler (SlideShowWindow slideShow)
		{
			if (MainController.Instance.GlobalConfiguration.Enabled
					&& MainController.Instance.CurrentlyLoggedInUser != null) {
				Slide currentSlide = slideShow.View.Slide;

				if (!visitedSlideIDs.Contains(currentSlide.SlideID))
				{
					visitedSlideIDs.Add (currentSlide.SlideID);

					// The text of the second shape on the notes page is read as the notes text.
					if (currentSlide.NotesPage != null && currentSlide.NotesPage.Count > 0)
					{
						SlideRange slideNotes = currentSlide.NotesPage;
						string noteText = slideNotes.Shapes[2].TextFrame.TextRange.Text;

						// Regular expression to retrieve tweets
						Regex tweetRegex = new Regex("\\[twitter\\](.)+?\\[/twitter\\]");
						// The lazy match stops at the first closing tag and needs at least one
						// character between the tags. Because '.' does not match a line break, a
						// block that spans lines is not found.
						MatchCollection matches = tweetRegex.Matches (noteText);

						foreach (Match match in matches)
						{
							// Since I will always have [twitter] at the beggining and [/twitter] at the end, I remove
							// those tags. 
							string tweet = match.Value.Remove(0, 9); // Removes [twitter]
							tweet = tweet.Remove(tweet.Length - 10); // Removes [/twitter]
							// A failing block, such as one too long or with no user, shows a
							// message and the loop goes on to the next block.
							try {
								/* Uploads tweets.
								 * Tweets will be appended EndString.
								 * So, the maximum size will be 140 (official size)
								 * - length EndString
								 * */
								UploadTweet(tweet);
							}
							catch (Exception e) { ShowMessage(Properties.Resources.COULD_NOT_UPDATE_STATUS + ": " + e.Message); }
						}
					}
				}
			}
		}

		/// <summary>
		/// Starting a slideshow resets which slides have posted, but only when posting is enabled
		/// and a user is logged in. The announcement is sent only if the show starts on slide 1.
		/// </summary>
		public void NewSlideShowHandler (SlideShowWindow slideShow)
		{
			if (MainController.Instance.GlobalConfiguration.Enabled
					&& MainController.Instance.CurrentlyLoggedInUser != null) {
				visitedSlideIDs.Clear();
				int currentSlideIndex = slideShow.View.Slide.SlideIndex;
				// If we are in the first slide, we tweet the promotional tweet
				if (currentSlideIndex == 1) {
					promotionalTweetPresentation = slideShow.Presentation;
					promotionalTweetRetried = false;
					UploadPromotionalTweet(slideShow.Presentation);
				}
			}
		}

		/// <summary>
		/// Builds the announcement from a resource text plus a number in parentheses, cut to 140
		/// characters.
		/// </summary>
		private void UploadPromotionalTweet(Presentation presentation) {
			if (MainController.Instance.GlobalConfiguration.Enabled
					&& MainController.Instance.CurrentlyLoggedInUser != null) {
				int presentationHash = GetPresentationHash(presentation);
				string presentationIdAsString, message;
				
				// We use miliseconds to guarantee uniqueness when several users are tweeting
				// at the same time
				presentationHash = presentationHash + DateTime.Now.Millisecond.GetHashCode();
				presentationIdAsString = presentationHash.ToString();

				/* 
				 * Tweet cannot be longer than 140 characters.
				 */
				message = Properties.Resources.PRESENTATION_BEING_TWEETED_BY + " (" + presentationIdAsString + ")";
				// The request is kept in the field before it is queued, so the handlers can
				// recognise its result.
				promotionalTweetRequest = new UpdateStatusRequest(
						message.Substring(0, (message.Length > 140) ? 140 : message.Length),
						Properties.OAuthCredentials.CONSUMER_KEY,
						Properties.OAuthCredentials.CONSUMER_SECRET,
					    AuthenticatedUsers.GetUser(CurrentlyLoggedInUser).OAuthData.Token,
						AuthenticatedUsers.GetUser(CurrentlyLoggedInUser).OAuthData.TokenSecret);

				requestsManager.NewRequest(promotionalTweetRequest);
			}
		}

		private int GetPresentationHash(Presentation presentation)
		{
			return presentation.GetHashCode();
		}

		public void SlideShowEnd (Presentation presentation)
		{
		}

		/// <summary>
		/// The announcement's success is not shown. Any other post shows its posted text.
		/// </summary>
		private void successfulUpdateStatusHandler(SuccessfulRequestResponse response) {
			if (response.OriginalRequest != promotionalTweetRequest) {
				ShowMessage(Properties.Resources.STATUS_SUCCESSFULLY_UPDATED + ": " + ((Tweet)response.Result).Text);
			}
		}
		/// <summary>
		/// If the announcement fails, a new one is built for the same presentation and queued once.
		/// Its number differs because the millisecond changes; if it fails too, none is sent.
		/// </summary>
		private void failedUpdateStatusHandler(FailedRequestResponse response) {
			if (response.OriginalRequest != promotionalTweetRequest) {
				if (response.Error is CommonUtilities.Exceptions.TwitterForbiddenException)
					ShowMessage(Properties.Resources.COULD_NOT_UPDATE_STATUS_FORBIDDEN);
				else
					ShowMessage(response.Error.Message);
			}
			else if (!promotionalTweetRetried) {
				promotionalTweetRetried = true;
				UploadPromotionalTweet(promotionalTweetPresentation);
			}
		}
		/// <summary>
		/// The link is replaced through BeginInvoke, so ReplaceURL runs on the thread that owns the
		/// form. An unknown request is ignored, and the entry is removed in every case.
		/// </summary>
		private void successfulShortenURLHandler(SuccessfulRequestResponse response) {
			TweetInsertionForm associatedForm;

			try
			{
				lock (shorteningRequests)
				{
					associatedForm = shorteningRequests[(ShortenURLRequest)response.OriginalRequest];
				}
				associatedForm.BeginInvoke((MethodInvoker)delegate
				{
					associatedForm.ReplaceURL(((ShortenURLRequest)response.OriginalRequest).LongURL, (string)response.Result);
				});
			}
			catch (KeyNotFoundException) { }
			finally
			{
				lock (shorteningRequests)
				{
					shorteningRequests.Remove((ShortenURLRequest)response.OriginalRequest);
				}
			}
		}

		/// <summary>
		/// Passes the downloaded image to the preferences form on the thread that owns that form.
		/// </summary>
		private void successfulRetrieveAvatarHandler(SuccessfulRequestResponse response)
		{
			this.preferencesForm.BeginInvoke((MethodInvoker)delegate
			{
				this.SetAvatar((Image)response.Result);
			});
		}

		private static void failedShortenURLHandler(FailedRequestResponse response)
		{
			MessageBox.Show(response.Error.Message);
		}

		#endregion
		#region Twitter OAuth authentication

		/// <summary>
		/// First step of the PIN login. It gets a request token, then opens the authorize page in
		/// the default browser. The returned manager holds that token and must be passed to
		/// ProcessPINAndFinishAuthentication. The wait cursor is restored even when an exception is
		/// thrown.
		/// </summary>
		public Manager StartOAuthAuthentication ()
		{
			Manager authenticator;
			try 
			{
				Cursor.Current = Cursors.WaitCursor;

				authenticator = CommonUtilities.HttpUtilities.InitializeTwitterOAuthManager (
							Properties.OAuthCredentials.CONSUMER_KEY, Properties.OAuthCredentials.CONSUMER_SECRET);
				authenticator.AcquireRequestToken (CommonUtilities.HttpUtilities.ResolveAddress ("https://api.twitter.com/oauth/request_token"), "POST");

				string url = CommonUtilities.HttpUtilities.ResolveAddress ("http://twitter.com/oauth/authorize") + "?oauth_token=" + authenticator["token"];
				
				// Mono passes only existing files to the desktop's opener and refuses a web
				// address, which then goes to xdg-open itself.
				try { System.Diagnostics.Process.Start (url); }
				catch (System.ComponentModel.Win32Exception) { System.Diagnostics.Process.Start ("xdg-open", url); }

			}finally {
				Cursor.Current = Cursors.Arrow;
			}

			return authenticator;
		}

		/// <summary>
		/// Rejects a null PIN, or one that is only whitespace, before any network call.
		/// </summary>
		public void ProcessPINAndFinishAuthentication (Manager oauthManager, string PIN)
		{
			if (PIN == null) {
				throw new ArgumentNullException("PIN null");
			}

			if (PIN.Trim().Equals("")) {
				throw new ArgumentException (Properties.Resources.NON_EMPTY_PIN);
			}

			try 
			{
				Cursor.Current = Cursors.WaitCursor;

				OAuthResponse response = oauthManager.AcquireAccessToken (CommonUtilities.HttpUtilities.ResolveAddress ("https://twitter.com/oauth/access_token"), "POST", PIN);

                // The text after "screen_name=" in the access-token response is used as the screen
                // name. A response without it makes tokens[1] throw IndexOutOfRangeException.
                string[] tokens = response.AllText.Split(new string[] { "screen_name=" }, StringSplitOptions.None);
                OAuthUserData oauthData = new OAuthUserData(tokens[1], oauthManager ["token"], oauthManager ["token_secret"]);
                // The tokens are stored before SetCurrentlyLoggedInUser, so the avatar request
                // below finds the new user's tokens.
                AuthenticatedUsers.SetUserOAuthData (oauthData);

				WriteAuthenticationData();

                SetCurrentlyLoggedInUser (tokens[1]);
				WriteCurrentConfiguration ();
				// The avatar arrives later through successfulRetrieveAvatarHandler, which shows it
				// in the preferences form.
				this.requestsManager.NewRequest(
							new RetrieveAvatarRequest(
										tokens[1],
										Properties.OAuthCredentials.CONSUMER_KEY,
										Properties.OAuthCredentials.CONSUMER_SECRET,
										AuthenticatedUsers.GetUser(CurrentlyLoggedInUser).OAuthData.Token,
										AuthenticatedUsers.GetUser(CurrentlyLoggedInUser).OAuthData.TokenSecret
							)
				);
			}
			finally
			{
				Cursor.Current = Cursors.Arrow;
			}
		}
		#endregion

		public void ShutDown () {}

        /// <summary>
        /// Displays the form that allows the user to insert tweets into the slides.
        /// </summary>
		public void ShowTweetInsertionDialog()
		{
			// Same owner-window and STA thread setup as ShowConfigurationDialog, but a new
			// insertion form is created each time.
			Thread newThread = new Thread (() =>
			{
				NativeWindow owner = new NativeWindow ();
				owner.AssignHandle (new IntPtr (Application.HWND));
				new TweetInsertionForm ().ShowDialog (owner);
				owner.ReleaseHandle ();
			});

			newThread.CurrentUICulture = new CultureInfo (GlobalConfiguration.UICulture);
			newThread.SetApartmentState (ApartmentState.STA);
			newThread.Start ();
		}

        /// <summary>
        /// Inserts a tweet into a slide.
        /// </summary>
        /// <param name="tweetText"></param>
		public void InsertTweet(string tweetText)
		{
			// Appends to the notes of the slide last reported by UpdateCurrentSlide. Nothing
			// happens when there is no active presentation or the index is -1.
			Presentation presentation = Application.ActivePresentation;

			if (presentation != null)
			{
				if (CurrentSlideIndex != -1)
				{
					Slide currentSlide = presentation.Slides[CurrentSlideIndex];
					if (currentSlide.NotesPage != null && currentSlide.NotesPage.Count > 0)
					{
						SlideRange slideNotes = currentSlide.NotesPage;
						Microsoft.Office.Interop.PowerPoint.TextRange textRange = slideNotes.Shapes[2].TextFrame.TextRange;
						// Puts the block on a new line, in the tag form NextSlideHandler looks
						// for. A text with a line break in it would not match that pattern.
						textRange.Text += "\n[twitter]" + tweetText + "[/twitter]";
					}
				}
			}
		}

		private void SetAvatar(string avatarURL)
		{
			this.preferencesForm.SetAvatar(avatarURL);
		}

		private void SetAvatar(Image avatarImage)
		{
			this.preferencesForm.SetAvatar(avatarImage);
		}

		public void RequestAvatar(string screenName)
		{
			// Signs the request with the current Twitter user's tokens, even when screenName names
			// someone else.
			this.requestsManager.NewRequest(
						new RetrieveAvatarRequest(
									screenName,
									Properties.OAuthCredentials.CONSUMER_KEY,
									Properties.OAuthCredentials.CONSUMER_SECRET,
									this.AuthenticatedUsers.GetUser(CurrentlyLoggedInUser).OAuthData.Token,
									this.AuthenticatedUsers.GetUser(CurrentlyLoggedInUser).OAuthData.TokenSecret)
																		);
		}

		public void UpdateCurrentSlide(Microsoft.Office.Interop.PowerPoint.SlideRange sldRange)
		{
			// PowerPoint ranges start at 1, so the first selected slide is item 1. An empty
			// selection gives -1, which InsertTweet treats as no slide.
			this.CurrentSlideIndex = (sldRange.Count == 0)? -1 : sldRange[1].SlideIndex;
		}

		public void RequestURLShortening(string URL, TweetInsertionForm tweetInsertionForm)
		{
			// The bit.ly API key is looked up for the current bit.ly user.
			ShortenURLRequest newRequest = new ShortenURLRequest(URL, this.CurrentlyBitLyLoggedInUser, this.BitLyAuthenticatedUsers.GetUser(this.CurrentlyBitLyLoggedInUser).APIKey);

			// The form is registered before the request is queued, so the success handler can find
			// it. Asking again with the same request object would throw, because Add rejects
			// duplicate keys.
			lock (this.shorteningRequests)
			{
				this.shorteningRequests.Add(newRequest, tweetInsertionForm);
			}
			this.requestsManager.NewRequest(newRequest);
		}

		public void ShowHelp()
		{
			/* This had to be done because Help.ShowHelp cannot show help stored as an
			 * embedded resource. 
			 * 
			 * That is, it cannot show the .chm file as a resource. Rather, it has to be 
			 * a physical .chm file at a specified directory in the filesystem.
			 * 
			 * The procedure consists of copying the embedded resource to the parameter 
			 * specified before the one used in ShowHelp. 
			 * 
			 * Check this Stackoverflow thread for further details:
			 * http://stackoverflow.com/questions/15281/can-you-open-a-chm-help-file-embedded-within-a-net-assembly
			 * http://stackoverflow.com/questions/431372/how-to-extract-embedded-resources
			 */
			new Thread(() =>
			{
				// Any failure while copying or opening the help file shows a single message box.
				// The copy runs on a background thread, so PowerPoint stays responsive.
				try
				{
					string helpFilePath = ApplicationDataDirectory + Path.DirectorySeparatorChar + "help.chm";
					lock (copyHelpLock)
					{
						// The embedded help is copied into the application data folder each time,
						// so the help viewer can open it from disk.
						using (System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Presentweets.Help.es.help.chm"))
						using (System.IO.Stream output = File.Open(helpFilePath, FileMode.OpenOrCreate, FileAccess.Write))
							stream.CopyTo(output);
					}
					Help.ShowHelp(null, helpFilePath);
				}
				catch { MessageBox.Show(Properties.Resources.COULD_NOT_LOAD_HELP); }
			}).Start();
		
		}
    }
}
