/*
 * Shows driving directions to the application's current stop in an embedded WebView. OnCreate
 * builds a single address line from the stop's fields, URL-encodes it and appends it to the
 * directions URL. OnCreateView then loads that URL with JavaScript enabled and keeps any further
 * navigation inside the WebView.
 */
using System;

using Android.OS;
using Android.Views;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Locations;
using Android.Webkit;

using au.com.pelreza.mobile.taskmanagement;

namespace WorkForce.Android.UI
{
  public class MapFragment : Fragment
  {
    public static readonly string TAG = "MapFragment";
    public static readonly string ARG_LOCATION_ID = "LocationId";

    //Location Related Variables
    private static readonly string GOOGLE_MAP_URL_DADDR = "http://maps.google.com/maps?daddr=";

    private WorkForceApplication mApp;

    private JobLocation mLocation;

    private string URL;

    public MapFragment() { }

    #region Lifecycle
    public override void OnCreate( Bundle savedInstanceState )
    {
      base.OnCreate( savedInstanceState );

      mApp = WorkForceApplication.getApplication();
      mLocation = mApp.CurrentLocation;

      // Stays empty when there is no current stop, which gives a directions URL with no
      // destination.
      string addr = string.Empty;

      if ( mLocation != null )
      {
        // address2 is included only when non-empty; for example address1 "2 High St", address2
        // "Unit 4", suburb "Town", postcode "3000" gives "2 High St Unit 4 Town 3000".
        if ( mLocation.address2 != null && mLocation.address2.Length > 0 )
        {
          addr = mLocation.address1 + " " + mLocation.address2 + " " + mLocation.suburb + " " + mLocation.postcode;
        }
        else
        {
          addr = mLocation.address1 + " " + mLocation.suburb + " " + mLocation.postcode;
        }
        // URL-encoded for the query string, spaces as '+', so "1 Main St Town 3000" becomes
        // "1+Main+St+Town+3000".
        addr = System.Net.WebUtility.UrlEncode( addr );
      }

      URL = GOOGLE_MAP_URL_DADDR + addr;
    }

    public override View OnCreateView( LayoutInflater inflater, ViewGroup container,
        Bundle savedInstanceState )
    {
      View view = inflater.Inflate( Resource.Layout.fragment_map_directions, container, false );

      WebView wv = view.FindViewById<WebView>( Resource.Id.webView1 );
      wv.Settings.JavaScriptEnabled = true;

      wv.LoadUrl( this.URL );
      wv.SetWebViewClient( new EmbeddedWebViewClient() );

      return view;
    }

    public class EmbeddedWebViewClient : WebViewClient
    {
      public EmbeddedWebViewClient() : base() { }



      /// <summary>
      /// Loading the URL in the same view and returning true keeps link taps and redirects inside
      /// this WebView instead of handing them to another app.
      /// </summary>
      public override bool ShouldOverrideUrlLoading( WebView view, string url )
      {
        view.LoadUrl( url );
        return true;
      }
    }

    public override void OnResume()
    {
      base.OnResume();

      if ( this.ParentFragment != null )
      {
        TabContentFragment tabContent = this.ParentFragment as TabContentFragment;
        tabContent.ShowHomeAsUp = true;
      }
      
      if ( mLocation != null && ! string.IsNullOrEmpty( mLocation.name ) )
				this.Activity.Title = mLocation.name;
      else
				this.Activity.Title = "Location Directions";
    }
    #endregion
  }
}
