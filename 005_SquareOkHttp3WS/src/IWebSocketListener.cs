using System;
using Android.Runtime;

namespace Square.OkHttp3.WS
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='okhttp3.ws']/interface[@name='WebSocketListener']"
	[global::Android.Runtime.Register ("okhttp3/ws/WebSocketListener", "", "Square.OkHttp3.WS.IWebSocketListenerInvoker")]
	public interface IWebSocketListener : IJavaObject, IDisposable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='okhttp3.ws']/interface[@name='WebSocketListener']/method[@name='onClose' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[Register ("onClose", "(ILjava/lang/String;)V", "GetOnClose_ILjava_lang_String_Handler:Square.OkHttp3.WS.IWebSocketListenerInvoker, Square.OkHttp3.WS")]
		void OnClose (int code, string reason);

		// Metadata.xml XPath method reference: path="/api/package[@name='okhttp3.ws']/interface[@name='WebSocketListener']/method[@name='onFailure' and count(parameter)=2 and parameter[1][@type='java.io.IOException'] and parameter[2][@type='okhttp3.Response']]"
		[Register ("onFailure", "(Ljava/io/IOException;Lokhttp3/Response;)V", "GetOnFailure_Ljava_io_IOException_Lokhttp3_Response_Handler:Square.OkHttp3.WS.IWebSocketListenerInvoker, Square.OkHttp3.WS")]
		void OnFailure (global::Java.IO.IOException exception, global::Square.OkHttp3.Response response);

		// Metadata.xml XPath method reference: path="/api/package[@name='okhttp3.ws']/interface[@name='WebSocketListener']/method[@name='onMessage' and count(parameter)=1 and parameter[1][@type='okhttp3.ResponseBody']]"
		[Register ("onMessage", "(Lokhttp3/ResponseBody;)V", "GetOnMessage_Lokhttp3_ResponseBody_Handler:Square.OkHttp3.WS.IWebSocketListenerInvoker, Square.OkHttp3.WS")]
		void OnMessage (global::Square.OkHttp3.ResponseBody message);

		// Metadata.xml XPath method reference: path="/api/package[@name='okhttp3.ws']/interface[@name='WebSocketListener']/method[@name='onOpen' and count(parameter)=2 and parameter[1][@type='okhttp3.ws.WebSocket'] and parameter[2][@type='okhttp3.Response']]"
		[Register ("onOpen", "(Lokhttp3/ws/WebSocket;Lokhttp3/Response;)V", "GetOnOpen_Lokhttp3_ws_WebSocket_Lokhttp3_Response_Handler:Square.OkHttp3.WS.IWebSocketListenerInvoker, Square.OkHttp3.WS")]
		void OnOpen (global::Square.OkHttp3.WS.IWebSocket webSocket, global::Square.OkHttp3.Response response);

		// Metadata.xml XPath method reference: path="/api/package[@name='okhttp3.ws']/interface[@name='WebSocketListener']/method[@name='onPong' and count(parameter)=1 and parameter[1][@type='okio.Buffer']]"
		[Register ("onPong", "(Lokio/Buffer;)V", "GetOnPong_Lokio_Buffer_Handler:Square.OkHttp3.WS.IWebSocketListenerInvoker, Square.OkHttp3.WS")]
		void OnPong (global::Square.OkIO.OkBuffer payload);

	}
}
