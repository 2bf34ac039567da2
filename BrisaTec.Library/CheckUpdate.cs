/*
 * Fetches a version string over HTTP within five seconds and sets state to 1 when it is newer than
 * nowVersion; any failure, including a bad status, unparsable text or a null nowVersion, is
 * swallowed and leaves state unchanged.
 */
using System;
using System.IO;
using System.Net.Http;

namespace BrisaTec.Library
{
    public class CheckUpdate
    {
        public int state = 0;
        public string nowVersion = null;

        public void checkUpdate()
        {
            try
            {
                using( HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds( 5 ) } )
                {
                    HttpResponseMessage response = client.Send( new HttpRequestMessage( HttpMethod.Get, "http://www.beautify.example/brisatec/version.aspx" ) );
                    response.EnsureSuccessStatusCode();
                    string newVersion = new StreamReader( response.Content.ReadAsStream() ).ReadToEnd().Trim();
                    // Version compares numerically per component, so "1.10" counts as newer than
                    // "1.9".
                    if( Version.Parse( newVersion ) > Version.Parse( nowVersion ) )
                        state = 1;
                }
            }
            catch( Exception )
            {
            }
        }
    }
}
