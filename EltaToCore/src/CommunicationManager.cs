/*
 * Issues an asynchronous GET to the given URL and discards the body, so callers learn only of
 * completion or failure through the task.
 */
#define CLEANVERSION
using System;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using SQLite.Net;
using Newtonsoft.Json.Linq;



namespace EltaTo.Core
{
    public class CommunicationManager
    {
        public CommunicationManager()
        {
            
        }

        public async Task DoRequest(string Url)
        {
            HttpClient Http = new HttpClient(); 
            await Http.GetStringAsync(Url);
        }

    }
}
