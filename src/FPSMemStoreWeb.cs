/*
 * Posts each record as form fields to WebStoreAddress, using one new WebClient and one
 * asynchronous upload per record. Store therefore returns without waiting for any response.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;


public class FPSMemStoreWeb : FPSMemStoreAbstract
{
    public string WebStoreAddress;

    public override void Store(FPSMemRecord[] records)
    {
        foreach (FPSMemRecord record in records)
        {
            Store(record);
        }
    }
	
	private void Store(FPSMemRecord record)
	{
        WebClient client = CreateWebClient();
        NameValueCollection parameters = CreateParams(record);
        // new Uri throws unless WebStoreAddress holds an absolute address. The Guid string is
        // passed as the user token that tags this upload.
        client.UploadValuesAsync(new Uri(WebStoreAddress), "POST", parameters, Guid.NewGuid().ToString());        
	}

    WebClient CreateWebClient()
    {
        var webClient = new WebClient();
        return webClient;
    }

    private NameValueCollection CreateParams(FPSMemRecord record)
    {
        NameValueCollection parameters = new NameValueCollection();

        foreach(KeyValuePair<string, object> pair in record.Data())
        {
            // Every value is sent as its ToString text, so values must be non-null.
            parameters.Add(pair.Key, pair.Value.ToString());
        }

        return parameters;
    }
}
