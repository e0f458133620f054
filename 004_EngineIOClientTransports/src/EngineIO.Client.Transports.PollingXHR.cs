/*
 * Exposes the Java polling transport class PollingXHR, with its nested Request and Request.Options
 * classes, to managed code through JNI. Each method, constructor and property looks up a JNI
 * class, method or field ID once, keeps it in a static field, and then acts on the Java object
 * behind Handle. For methods, it picks virtual or nonvirtual dispatch by checking whether the
 * instance is a managed subclass. Calls coming from Java enter through static n_ methods, which
 * the runtime finds by the handler names in the Register attributes. These wrap the Java arguments
 * and forward them to the virtual managed methods, so managed overrides run. Request.Options has
 * no methods of its own, only properties that read and write its Java fields directly.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace EngineIO.Client.Transports {


	// Metadata.xml XPath class reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR']"
	[global::Android.Runtime.Register ("io/socket/engineio/client/transports/PollingXHR", DoNotGenerateAcw=true)]
	public class PollingXHR : global::EngineIO.Client.Transports.Polling {
		/// <summary>
		/// JNI reference to the Java class, stored here by FindClass through the ref parameter, so
		/// later reads of class_ref reuse it instead of looking the class up again. It is declared
		/// new because the base wrapper has its own handle for its own Java class.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return global::Android.Runtime.JNIEnv.FindClass ("io/socket/engineio/client/transports/PollingXHR", ref java_class_handle);
			}
		}

		/// <summary>
		/// Java class whose own implementation is called when a managed subclass reaches a method,
		/// so Java dispatch does not route the call back into that subclass's override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with GetType() in each method: an exact match means the object is a plain
		/// PollingXHR and an ordinary virtual call is correct.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (PollingXHR); }
		}

		/// <summary>
		/// Wraps an existing Java object; the transfer value tells the wrapper whether it takes
		/// over the given reference or leaves it to the caller.
		/// </summary>
		protected PollingXHR (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}


		/// <summary>
		/// Cached constructor ID for the one-argument Java constructor, looked up on first use by a
		/// plain PollingXHR construction.
		/// </summary>
		static IntPtr id_ctor_Lio_socket_engineio_client_Transport_Options_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR']/constructor[@name='PollingXHR' and count(parameter)=1 and parameter[1][@type='io.socket.engineio.client.Transport.Options']]"
		[Register (".ctor", "(Lio/socket/engineio/client/Transport$Options;)V", "")]
		public unsafe PollingXHR (global::EngineIO.Client.Transport.Options opts)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle that is already set means the Java object already exists for this instance,
			// so creating a second one would orphan the first.
			if (Handle != IntPtr.Zero)
				return;

			// Argument block on the stack for the JNI constructor call; it holds only the options
			// reference and lives no longer than this constructor.
			global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
			__args [0] = new global::Android.Runtime.JValue (opts);
			// For a managed subclass, the Java object is created by signature from the subclass
			// type, so the Java peer has the subclass's registered class and can call its
			// overrides. A cached ID from class_ref would build a plain PollingXHR instead.
			if (GetType () != typeof (PollingXHR)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Lio/socket/engineio/client/Transport$Options;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Lio/socket/engineio/client/Transport$Options;)V", __args);
				return;
			}

			// The constructor ID is resolved lazily on first construction and reused afterwards;
			// an ID of zero means it has not been looked up yet.
			if (id_ctor_Lio_socket_engineio_client_Transport_Options_ == IntPtr.Zero)
				id_ctor_Lio_socket_engineio_client_Transport_Options_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lio/socket/engineio/client/Transport$Options;)V");
			// TransferLocalRef hands the local reference from StartCreateInstance to SetHandle,
			// which takes ownership, so the caller does not delete it. FinishCreateInstance then
			// runs the Java constructor with the same arguments.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lio_socket_engineio_client_Transport_Options_, __args),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lio_socket_engineio_client_Transport_Options_, __args);
		}

		/// <summary>
		/// Delegate built once and reused each time the runtime asks for the doPoll callback. It
		/// stays referenced in this static field for as long as the type is loaded.
		/// </summary>
		static Delegate cb_doPoll;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute of DoPoll; the runtime calls it by that name to bind
		/// Java's doPoll to n_DoPoll for managed subclasses.
		/// </summary>
		static Delegate GetDoPollHandler ()
		{
			if (cb_doPoll == null)
				cb_doPoll = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_DoPoll);
			return cb_doPoll;
		}

		/// <summary>
		/// Entry point when Java invokes doPoll on an object whose managed class overrides DoPoll.
		/// </summary>
		static void n_DoPoll (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer because the incoming this reference belongs to the JNI frame, not to
			// the wrapper. The virtual call below then reaches the managed override.
			global::EngineIO.Client.Transports.PollingXHR __this = global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DoPoll ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for doPoll on PollingXHR, resolved on the first call and then reused.
		/// </summary>
		static IntPtr id_doPoll;
		// Metadata.xml XPath method reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR']/method[@name='doPoll' and count(parameter)=0]"
		[Register ("doPoll", "()V", "GetDoPollHandler")]
		protected override void DoPoll ()
		{
			if (id_doPoll == IntPtr.Zero)
				id_doPoll = JNIEnv.GetMethodID (class_ref, "doPoll", "()V");
			// Plain instances use virtual dispatch. Subclasses get a nonvirtual call to
			// PollingXHR's Java doPoll, so base.DoPoll() in an override does not bounce back into
			// that override. That branch resolves its method ID on every call rather than caching
			// it.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_doPoll);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doPoll", "()V"));
		}

		/// <summary>
		/// Cached callback delegate for doWrite, built on the first request from the runtime.
		/// </summary>
		static Delegate cb_doWrite_arrayBLjava_lang_Runnable_;
#pragma warning disable 0169
		static Delegate GetDoWrite_arrayBLjava_lang_Runnable_Handler ()
		{
			if (cb_doWrite_arrayBLjava_lang_Runnable_ == null)
				cb_doWrite_arrayBLjava_lang_Runnable_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_DoWrite_arrayBLjava_lang_Runnable_);
			return cb_doWrite_arrayBLjava_lang_Runnable_;
		}

		/// <summary>
		/// Called from Java when a managed subclass overrides DoWrite. It converts both arguments,
		/// runs the override, and copies the byte array back afterwards.
		/// </summary>
		static void n_DoWrite_arrayBLjava_lang_Runnable_ (IntPtr jnienv, IntPtr native__this, IntPtr native_data, IntPtr native_fn)
		{
			global::EngineIO.Client.Transports.PollingXHR __this = global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java byte array is turned into a managed byte[] for the override. Changes made
			// by the override reach Java only through the copy back below.
			byte[] data = (byte[]) JNIEnv.GetArray (native_data, JniHandleOwnership.DoNotTransfer, typeof (byte));
			global::Java.Lang.IRunnable fn = global::Java.Lang.Object.GetObject<global::Java.Lang.IRunnable> (native_fn, JniHandleOwnership.DoNotTransfer);
			__this.DoWrite (data, fn);
			// Writes the managed array contents back into the Java array, so any changes the
			// override made are visible to the Java caller. This is skipped when the incoming
			// array was null.
			if (data != null)
				JNIEnv.CopyArray (data, native_data);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for doWrite with a byte array and a Runnable, looked up on first use.
		/// </summary>
		static IntPtr id_doWrite_arrayBLjava_lang_Runnable_;
		// Metadata.xml XPath method reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR']/method[@name='doWrite' and count(parameter)=2 and parameter[1][@type='byte[]'] and parameter[2][@type='java.lang.Runnable']]"
		[Register ("doWrite", "([BLjava/lang/Runnable;)V", "GetDoWrite_arrayBLjava_lang_Runnable_Handler")]
		protected override unsafe void DoWrite (byte[] data, global::Java.Lang.IRunnable fn)
		{
			if (id_doWrite_arrayBLjava_lang_Runnable_ == IntPtr.Zero)
				id_doWrite_arrayBLjava_lang_Runnable_ = JNIEnv.GetMethodID (class_ref, "doWrite", "([BLjava/lang/Runnable;)V");
			// Creates a Java byte array filled from data for the call. It is a local reference, so
			// it must be released below.
			IntPtr native_data = JNIEnv.NewArray (data);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_data);
				__args [1] = new JValue (fn);
				// The same virtual-versus-nonvirtual choice as DoPoll, with the array and the
				// Runnable passed in the argument block.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_doWrite_arrayBLjava_lang_Runnable_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "doWrite", "([BLjava/lang/Runnable;)V"), __args);
			} finally {
				// Runs even if the Java call throws. It copies the Java array back into data so
				// that changes made on the Java side show up in the caller's array, then frees the
				// local reference. When data is null, both steps are skipped.
				if (data != null) {
					JNIEnv.CopyArray (native_data, data);
					JNIEnv.DeleteLocalRef (native_data);
				}
			}
		}

		/// <summary>
		/// Cached callback delegate for the no-argument request method, created on first use.
		/// </summary>
		static Delegate cb_request;
#pragma warning disable 0169
		static Delegate GetInvokeRequestHandler ()
		{
			if (cb_request == null)
				cb_request = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_InvokeRequest);
			return cb_request;
		}

		/// <summary>
		/// Java-to-managed entry for request(); it returns the managed result as a JNI handle.
		/// </summary>
		static IntPtr n_InvokeRequest (IntPtr jnienv, IntPtr native__this)
		{
			global::EngineIO.Client.Transports.PollingXHR __this = global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// ToLocalJniHandle gives Java a local reference of its own for the returned Request,
			// independent of the managed wrapper's reference.
			return JNIEnv.ToLocalJniHandle ( __this.InvokeRequest ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for request() returning PollingXHR$Request, resolved on first use.
		/// </summary>
		static IntPtr id_request;
		// Metadata.xml XPath method reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR']/method[@name='request' and count(parameter)=0]"
		[Register ("request", "()Lio/socket/engineio/client/transports/PollingXHR$Request;", "GetInvokeRequestHandler")]
		protected virtual global::EngineIO.Client.Transports.PollingXHR.Request InvokeRequest ()
		{
			if (id_request == IntPtr.Zero)
				id_request = JNIEnv.GetMethodID (class_ref, "request", "()Lio/socket/engineio/client/transports/PollingXHR$Request;");
			// TransferLocalRef lets the returned Request wrapper take over the local reference
			// produced by the call, so no explicit delete is needed.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR.Request> (JNIEnv.CallObjectMethod  (Handle, id_request), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR.Request> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "request", "()Lio/socket/engineio/client/transports/PollingXHR$Request;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Cached callback delegate for the request overload that takes Request.Options.
		/// </summary>
		static Delegate cb_request_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_;
#pragma warning disable 0169
		static Delegate GetInvokeRequest_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_Handler ()
		{
			if (cb_request_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_ == null)
				cb_request_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_InvokeRequest_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_);
			return cb_request_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_;
		}

		/// <summary>
		/// Called from Java when a managed subclass overrides the options overload; it wraps both
		/// the receiver and the options without taking ownership.
		/// </summary>
		static IntPtr n_InvokeRequest_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_ (IntPtr jnienv, IntPtr native__this, IntPtr native_opts)
		{
			global::EngineIO.Client.Transports.PollingXHR __this = global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The options wrapper does not own native_opts, because that reference belongs to the
			// JNI frame of this call.
			global::EngineIO.Client.Transports.PollingXHR.Request.Options opts = global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR.Request.Options> (native_opts, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle ( __this.InvokeRequest (opts));
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for the request(Options) overload. Its signature differs from the no-argument
		/// request, so the two IDs are kept apart.
		/// </summary>
		static IntPtr id_request_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_;
		// Metadata.xml XPath method reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR']/method[@name='request' and count(parameter)=1 and parameter[1][@type='io.socket.engineio.client.transports.PollingXHR.Request.Options']]"
		[Register ("request", "(Lio/socket/engineio/client/transports/PollingXHR$Request$Options;)Lio/socket/engineio/client/transports/PollingXHR$Request;", "GetInvokeRequest_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_Handler")]
		protected virtual unsafe global::EngineIO.Client.Transports.PollingXHR.Request InvokeRequest (global::EngineIO.Client.Transports.PollingXHR.Request.Options opts)
		{
			if (id_request_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_ == IntPtr.Zero)
				id_request_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_ = JNIEnv.GetMethodID (class_ref, "request", "(Lio/socket/engineio/client/transports/PollingXHR$Request$Options;)Lio/socket/engineio/client/transports/PollingXHR$Request;");
			// One-slot argument block holding the options reference for the Java call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (opts);
			global::EngineIO.Client.Transports.PollingXHR.Request __retval;
			if (GetType () == ThresholdType)
				__retval = global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR.Request> (JNIEnv.CallObjectMethod  (Handle, id_request_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_, __args), JniHandleOwnership.TransferLocalRef);
			else
				__retval = global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR.Request> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "request", "(Lio/socket/engineio/client/transports/PollingXHR$Request$Options;)Lio/socket/engineio/client/transports/PollingXHR$Request;"), __args), JniHandleOwnership.TransferLocalRef);
			return __retval;
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request']"
		[global::Android.Runtime.Register ("io/socket/engineio/client/transports/PollingXHR$Request", DoNotGenerateAcw=true)]
		public class Request : global::EngineIO.Client.Emitter {
			/// <summary>
			/// JNI class reference for PollingXHR$Request, filled in on the first read of class_ref
			/// and separate from the outer class's handle.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return global::Android.Runtime.JNIEnv.FindClass ("io/socket/engineio/client/transports/PollingXHR$Request", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (Request); }
			}

			/// <summary>
			/// Wraps an existing Java Request; used when a Java reference, such as a result of
			/// InvokeRequest, is turned into a managed object.
			/// </summary>
			protected Request (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

			// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request']/field[@name='EVENT_DATA']"
			[Register ("EVENT_DATA")]
			public const string EventData = (string) "data";
			// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request']/field[@name='EVENT_ERROR']"
			[Register ("EVENT_ERROR")]
			public const string EventError = (string) "error";
			// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request']/field[@name='EVENT_REQUEST_HEADERS']"
			[Register ("EVENT_REQUEST_HEADERS")]
			public const string EventRequestHeaders = (string) "requestHeaders";
			// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request']/field[@name='EVENT_RESPONSE_HEADERS']"
			[Register ("EVENT_RESPONSE_HEADERS")]
			public const string EventResponseHeaders = (string) "responseHeaders";
			// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request']/field[@name='EVENT_SUCCESS']"
			[Register ("EVENT_SUCCESS")]
			public const string EventSuccess = (string) "success";


			/// <summary>
			/// Cached ID of the Java Request constructor that takes Request.Options.
			/// </summary>
			static IntPtr id_ctor_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_;
			// Metadata.xml XPath constructor reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request']/constructor[@name='PollingXHR.Request' and count(parameter)=1 and parameter[1][@type='io.socket.engineio.client.transports.PollingXHR.Request.Options']]"
			[Register (".ctor", "(Lio/socket/engineio/client/transports/PollingXHR$Request$Options;)V", "")]
			public unsafe Request (global::EngineIO.Client.Transports.PollingXHR.Request.Options opts)
				: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns early when a Java object is already attached, as in the PollingXHR
				// constructor.
				if (Handle != IntPtr.Zero)
					return;

				global::Android.Runtime.JValue* __args = stackalloc global::Android.Runtime.JValue [1];
				__args [0] = new global::Android.Runtime.JValue (opts);
				// A managed subclass of Request gets its Java object created from its own
				// registered type, so Java sees the subclass and can call back into its overrides.
				if (GetType () != typeof (Request)) {
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Lio/socket/engineio/client/transports/PollingXHR$Request$Options;)V", __args),
							JniHandleOwnership.TransferLocalRef);
					global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Lio/socket/engineio/client/transports/PollingXHR$Request$Options;)V", __args);
					return;
				}

				if (id_ctor_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_ == IntPtr.Zero)
					id_ctor_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Lio/socket/engineio/client/transports/PollingXHR$Request$Options;)V");
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_, __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Lio_socket_engineio_client_transports_PollingXHR_Request_Options_, __args);
			}

			/// <summary>
			/// Cached delegate for Java's create callback into managed Request subclasses.
			/// </summary>
			static Delegate cb_create;
#pragma warning disable 0169
			static Delegate GetCreateHandler ()
			{
				if (cb_create == null)
					cb_create = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Create);
				return cb_create;
			}

			/// <summary>
			/// Entry point when Java calls create on a Request whose managed class overrides
			/// Create.
			/// </summary>
			static void n_Create (IntPtr jnienv, IntPtr native__this)
			{
				global::EngineIO.Client.Transports.PollingXHR.Request __this = global::Java.Lang.Object.GetObject<global::EngineIO.Client.Transports.PollingXHR.Request> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.Create ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID for Request.create(), resolved on first use and reused afterwards.
			/// </summary>
			static IntPtr id_create;
			// Metadata.xml XPath method reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request']/method[@name='create' and count(parameter)=0]"
			[Register ("create", "()V", "GetCreateHandler")]
			public virtual void Create ()
			{
				// Dispatch follows the same rule as PollingXHR: a virtual call for plain Request
				// objects, and a nonvirtual call to the Java implementation for managed
				// subclasses.
				if (id_create == IntPtr.Zero)
					id_create = JNIEnv.GetMethodID (class_ref, "create", "()V");
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_create);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "create", "()V"));
			}

			// Metadata.xml XPath class reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request.Options']"
			[global::Android.Runtime.Register ("io/socket/engineio/client/transports/PollingXHR$Request$Options", DoNotGenerateAcw=true)]
			public class Options : global::Java.Lang.Object {
				// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request.Options']/field[@name='data']"
				[Register ("data")]
				public global::System.Collections.Generic.IList<byte> Data {
					// Reads the Java byte[] field as a list of bytes and takes over the local
					// reference returned by GetObjectField.
					get {
						if (data_jfieldId == IntPtr.Zero)
							data_jfieldId = JNIEnv.GetFieldID (class_ref, "data", "[B");
						return global::Android.Runtime.JavaArray<byte>.FromJniHandle (global::Android.Runtime.JNIEnv.GetObjectField (Handle, data_jfieldId), JniHandleOwnership.TransferLocalRef);
					}
					set {
						if (data_jfieldId == IntPtr.Zero)
							data_jfieldId = JNIEnv.GetFieldID (class_ref, "data", "[B");
						// Turns the managed list into a Java byte array; the local reference is
						// released after the field is set, because the Java field holds its own
						// reference.
						IntPtr native_value = global::Android.Runtime.JavaArray<byte>.ToLocalJniHandle (value);
					try {
							global::Android.Runtime.JNIEnv.SetField (Handle, data_jfieldId, native_value);
					} finally {
							// Deleting in finally keeps local references from piling up when
							// SetField throws or the setter is called many times in one JNI frame.
							JNIEnv.DeleteLocalRef (native_value);
					}
					}
				}

	/// <summary>
	/// Field ID for data. As a static field, its position after the property has no effect on the
	/// order in which things run.
	/// </summary>
	static IntPtr data_jfieldId;

				// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request.Options']/field[@name='hostnameVerifier']"
				[Register ("hostnameVerifier")]
				public global::Javax.Net.Ssl.IHostnameVerifier HostnameVerifier {
					get {
						if (hostnameVerifier_jfieldId == IntPtr.Zero)
							hostnameVerifier_jfieldId = JNIEnv.GetFieldID (class_ref, "hostnameVerifier", "Ljavax/net/ssl/HostnameVerifier;");
						// Wraps the Java verifier stored in the field, taking ownership of the
						// local reference from GetObjectField.
						return global::Java.Lang.Object.GetObject<global::Javax.Net.Ssl.IHostnameVerifier> (JNIEnv.GetObjectField (Handle, hostnameVerifier_jfieldId), JniHandleOwnership.TransferLocalRef);
					}
					set {
						if (hostnameVerifier_jfieldId == IntPtr.Zero)
							hostnameVerifier_jfieldId = JNIEnv.GetFieldID (class_ref, "hostnameVerifier", "Ljavax/net/ssl/HostnameVerifier;");
						// Gets a local reference to the Java object behind value for SetField; it
						// is deleted right after the field is stored.
						IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
					try {
							global::Android.Runtime.JNIEnv.SetField (Handle, hostnameVerifier_jfieldId, native_value);
					} finally {
							JNIEnv.DeleteLocalRef (native_value);
					}
					}
				}

	static IntPtr hostnameVerifier_jfieldId;

				// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request.Options']/field[@name='method']"
				[Register ("method")]
				public string Method {
					get {
						if (method_jfieldId == IntPtr.Zero)
							method_jfieldId = JNIEnv.GetFieldID (class_ref, "method", "Ljava/lang/String;");
						// Converts the Java String in the method field to a managed string and
						// frees the local reference in the process.
						return JNIEnv.GetString (global::Android.Runtime.JNIEnv.GetObjectField (Handle, method_jfieldId), JniHandleOwnership.TransferLocalRef);
					}
					set {
						if (method_jfieldId == IntPtr.Zero)
							method_jfieldId = JNIEnv.GetFieldID (class_ref, "method", "Ljava/lang/String;");
						// Creates a new Java String from value, stores it in the field, and then
						// drops the temporary local reference.
						IntPtr native_value = JNIEnv.NewString (value);
					try {
							global::Android.Runtime.JNIEnv.SetField (Handle, method_jfieldId, native_value);
					} finally {
							JNIEnv.DeleteLocalRef (native_value);
					}
					}
				}

	static IntPtr method_jfieldId;

				// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request.Options']/field[@name='proxy']"
				[Register ("proxy")]
				public global::Java.Net.Proxy Proxy {
					get {
						if (proxy_jfieldId == IntPtr.Zero)
							proxy_jfieldId = JNIEnv.GetFieldID (class_ref, "proxy", "Ljava/net/Proxy;");
						// Gives the proxy field back as a Java.Net.Proxy wrapper that owns the
						// local reference from GetObjectField.
						return global::Java.Lang.Object.GetObject<global::Java.Net.Proxy> (JNIEnv.GetObjectField (Handle, proxy_jfieldId), JniHandleOwnership.TransferLocalRef);
					}
					set {
						if (proxy_jfieldId == IntPtr.Zero)
							proxy_jfieldId = JNIEnv.GetFieldID (class_ref, "proxy", "Ljava/net/Proxy;");
						IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
					try {
							global::Android.Runtime.JNIEnv.SetField (Handle, proxy_jfieldId, native_value);
					} finally {
							JNIEnv.DeleteLocalRef (native_value);
					}
					}
				}

	static IntPtr proxy_jfieldId;

				// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request.Options']/field[@name='sslContext']"
				[Register ("sslContext")]
				public global::Javax.Net.Ssl.SSLContext SslContext {
					get {
						if (sslContext_jfieldId == IntPtr.Zero)
							sslContext_jfieldId = JNIEnv.GetFieldID (class_ref, "sslContext", "Ljavax/net/ssl/SSLContext;");
						// Same pattern for the sslContext field: a lazily cached field ID, then a
						// wrapper that takes over the returned reference.
						return global::Java.Lang.Object.GetObject<global::Javax.Net.Ssl.SSLContext> (JNIEnv.GetObjectField (Handle, sslContext_jfieldId), JniHandleOwnership.TransferLocalRef);
					}
					set {
						if (sslContext_jfieldId == IntPtr.Zero)
							sslContext_jfieldId = JNIEnv.GetFieldID (class_ref, "sslContext", "Ljavax/net/ssl/SSLContext;");
						IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
					try {
							global::Android.Runtime.JNIEnv.SetField (Handle, sslContext_jfieldId, native_value);
					} finally {
							JNIEnv.DeleteLocalRef (native_value);
					}
					}
				}

	static IntPtr sslContext_jfieldId;

				// Metadata.xml XPath field reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request.Options']/field[@name='uri']"
				[Register ("uri")]
				public string Uri {
					get {
						if (uri_jfieldId == IntPtr.Zero)
							uri_jfieldId = JNIEnv.GetFieldID (class_ref, "uri", "Ljava/lang/String;");
						// The uri field is read the same way as method: a Java String converted to
						// a managed string.
						return JNIEnv.GetString (global::Android.Runtime.JNIEnv.GetObjectField (Handle, uri_jfieldId), JniHandleOwnership.TransferLocalRef);
					}
					set {
						if (uri_jfieldId == IntPtr.Zero)
							uri_jfieldId = JNIEnv.GetFieldID (class_ref, "uri", "Ljava/lang/String;");
						IntPtr native_value = JNIEnv.NewString (value);
					try {
							global::Android.Runtime.JNIEnv.SetField (Handle, uri_jfieldId, native_value);
					} finally {
							JNIEnv.DeleteLocalRef (native_value);
					}
					}
				}

	/// <summary>
	/// Field ID for uri, which, like the other field IDs, stays zero until the property is first
	/// used.
	/// </summary>
	static IntPtr uri_jfieldId;
				/// <summary>
				/// Class reference for PollingXHR$Request$Options that every field lookup in this
				/// class depends on, kept separate from the outer classes' handles.
				/// </summary>
				internal static new IntPtr java_class_handle;
				internal static new IntPtr class_ref {
					get {
						return global::Android.Runtime.JNIEnv.FindClass ("io/socket/engineio/client/transports/PollingXHR$Request$Options", ref java_class_handle);
					}
				}

				protected override IntPtr ThresholdClass {
					get { return class_ref; }
				}

				protected override global::System.Type ThresholdType {
					get { return typeof (Options); }
				}

				protected Options (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

				/// <summary>
				/// Cached ID of the Java no-argument constructor, used only when the exact type
				/// Options is built.
				/// </summary>
				static IntPtr id_ctor;
				// Metadata.xml XPath constructor reference: path="/api/package[@name='io.socket.engineio.client.transports']/class[@name='PollingXHR.Request.Options']/constructor[@name='PollingXHR.Request.Options' and count(parameter)=0]"
				[Register (".ctor", "()V", "")]
				public unsafe Options ()
					: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
				{
					if (Handle != IntPtr.Zero)
						return;

					// Subclasses are created through their own registered Java type, and plain
					// Options through the cached constructor ID below; both use the "()V"
					// signature with no arguments.
					if (GetType () != typeof (Options)) {
						SetHandle (
								global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
								JniHandleOwnership.TransferLocalRef);
						global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
						return;
					}

					// Resolved on the first plain Options construction, so later constructions
					// skip the JNI lookup.
					if (id_ctor == IntPtr.Zero)
						id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
					SetHandle (
							global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
							JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
				}

			}

}

}
}
