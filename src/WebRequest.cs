/*
 * Sends a request with Unity's WWW when StartRequest runs as a coroutine, using the URL, headers
 * and form fields set beforehand, then passes the response text, or the error if the text is
 * empty, to the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebRequest {
	public delegate void stringDelegate(string result);
	stringDelegate mCallback;
	Dictionary<string, string> mParams = new Dictionary<string, string>();
	Dictionary<string, string> mHeaders = new Dictionary<string, string>();
	string mUrl = string.Empty;

	public WebRequest() {

	}

	public void SetUrl(string url) {
		mUrl = url;
	}

	public void AddParam(string pName, string pdata) {
		// Dictionary.Add throws on a repeated key, so each parameter name may be added once.
		mParams.Add(pName, pdata);
	}

	public void Addheader(string hName, string hData) {
		mHeaders.Add(hName, hData);
	}

	public void SetCallback(stringDelegate callback) {
		mCallback = callback;
	}

	public IEnumerator StartRequest() {
		Dictionary<string, string> headers = new Dictionary<string, string>();
		foreach (var header in mHeaders) {
			headers.Add(header.Key, header.Value);
		}

		WWW www;
		// With no parameters no body is sent, giving a GET; any parameter makes it a form POST.
		if (mParams.Count == 0) {
			www = new WWW(mUrl, null, headers);
		} else {
			WWWForm data = new WWWForm();
			foreach (var item in mParams) {
				data.AddField(item.Key, item.Value);
			}
			// Form headers replace custom headers of the same name.
			foreach (var header in data.headers) {
				headers[header.Key] = header.Value;
			}
			www = new WWW(mUrl, data.data, headers);
		}

		// The wait stops after ten real-time seconds even if the request is unfinished.
		float requestTime = Time.realtimeSinceStartup + 10f;
		yield return new WaitUntil(()=> www.isDone || requestTime < Time.realtimeSinceStartup);
		if (mCallback != null) {
			mCallback(string.IsNullOrEmpty(www.text) ? www.error : www.text);
		}
		www.Dispose();
	}

	public IEnumerator StartJsonRequest() {
		yield return null;
	}
}
