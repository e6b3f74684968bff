/*
 * Binds five functions exported by the native library to delegates and wraps them. The static
 * constructor loads the library and resolves the exports by name. The wrapper methods then call
 * the delegates, turning negative or empty results into exceptions carrying the text from
 * GetNativeError. Replies use two steps: SendCommand returns a length, and ReadResponse copies
 * that many bytes into a caller-allocated array. If loading fails the delegates stay null, and
 * only RegisterOptimizedRoute retries the load.
 */
using Ralvevex.Netcore.Utils;
using System;
using System.Runtime.InteropServices;

namespace Ralvevex.Netcore.Core
{
    internal class TransmitterWrapper
    {
        private static LibraryLoader libraryLoader;
        private static IntPtr libHandle;

        private static readonly string activateFuncName;
        private static readonly string sendCommandFuncName;
        private static readonly string readResponseFuncName;
        private static readonly string registerOptRouteFuncName;
        private static readonly string getNativeErrorFuncName;

        private static IntPtr activateFuncHandle;
        private static IntPtr sendCommandFuncHandle;
        private static IntPtr readResponseFuncHandle;
        private static IntPtr registerOptRouteFuncHandle;
        private static IntPtr getNativeErrorFuncHandle;

        private static ActivateDelegate activate;
        private static SendCommandDelegate sendCommand;
        private static ReadResponseDelegate readResponse;
        private static RegisterOptRouteDelegate registerOptimizedRoute;
        private static GetNativeErrorDelegate getNativeError;

        /// <summary>
        /// The function names are set first because LoadLibraryAndFunctions reads them. The
        /// delegate fields have no initializers, so they are null here and loading is attempted;
        /// its return value is ignored.
        /// </summary>
        static TransmitterWrapper()
        {
            activateFuncName = "Activate";
            sendCommandFuncName = "SendCommand";
            readResponseFuncName = "ReadResponse";
            registerOptRouteFuncName = "RegisterOptimizedRoute";
            getNativeErrorFuncName = "GetNativeError";

            if (activate is null || sendCommand is null || readResponse is null || registerOptimizedRoute is null)
            {
                LoadLibraryAndFunctions();
            }
        }

        /// <summary>
        /// Returns true on failure and false on success. It returns true when the library or any of
        /// the five exports is not found, leaving the delegates as they were. A null delegate from
        /// a found pointer throws EntryPointNotFoundException.
        /// </summary>
        static internal bool LoadLibraryAndFunctions() {
            libraryLoader = new LibraryLoader();
            libHandle = libraryLoader.LoadNetcoreRuntimeNativeLibrary();
            if (libHandle == IntPtr.Zero) {
                return true;
            }

            activateFuncHandle = libraryLoader.LoadExportedFunction(libHandle, activateFuncName);
            sendCommandFuncHandle = libraryLoader.LoadExportedFunction(libHandle, sendCommandFuncName);
            readResponseFuncHandle = libraryLoader.LoadExportedFunction(libHandle, readResponseFuncName);
            registerOptRouteFuncHandle = libraryLoader.LoadExportedFunction(libHandle, registerOptRouteFuncName);
            getNativeErrorFuncHandle = libraryLoader.LoadExportedFunction(libHandle, getNativeErrorFuncName);

            if (activateFuncHandle == IntPtr.Zero || sendCommandFuncHandle == IntPtr.Zero || readResponseFuncHandle == IntPtr.Zero || registerOptRouteFuncHandle == IntPtr.Zero || getNativeErrorFuncHandle == IntPtr.Zero)
            {
                return true;
            }

            activate = Marshal.GetDelegateForFunctionPointer<ActivateDelegate>(activateFuncHandle);
            sendCommand = Marshal.GetDelegateForFunctionPointer<SendCommandDelegate>(sendCommandFuncHandle);
            readResponse = Marshal.GetDelegateForFunctionPointer<ReadResponseDelegate>(readResponseFuncHandle);
            registerOptimizedRoute = Marshal.GetDelegateForFunctionPointer<RegisterOptRouteDelegate>(registerOptRouteFuncHandle);
            getNativeError = Marshal.GetDelegateForFunctionPointer<GetNativeErrorDelegate>(getNativeErrorFuncHandle);

            if (activate is null || sendCommand is null || readResponse is null || registerOptimizedRoute is null || getNativeError is null)
            {
                throw new EntryPointNotFoundException("Cannot load functions from native");
            }
            return false;
        }

        /// <summary>
        /// Any negative result throws with the native error text, while zero and positive results
        /// are returned to the caller.
        /// </summary>
        static internal int Activate(string email, string licenceKey, string proxyHost, string proxyUserName, string proxyUserPassword)
        {
            int activationResult = activate(email, licenceKey, proxyHost, proxyUserName, proxyUserPassword);
            if (activationResult < 0)
            {
                string nativeErrorMsg = Marshal.PtrToStringUTF8(getNativeError());
                throw new Exception($"Ralvevex activation result: {activationResult}. Native error message: {nativeErrorMsg}");
            }
            return activationResult;
        }

        /// <summary>
        /// A positive return is the reply length: 42 leads to a 42-byte array filled by
        /// readResponse, whose own return value is not checked. Zero throws "Response is empty",
        /// and a negative value throws with the native error message.
        /// </summary>
        static internal byte[] SendCommand(byte[] messageByteArray, int messageByteArrayLen)
        {
            int responseLen = sendCommand(messageByteArray, messageByteArrayLen);
            if (responseLen > 0)
            {
                byte[] responseByteArray = new byte[responseLen];
                readResponse(responseByteArray, responseLen);
                return responseByteArray;
            }

            // Error codes
            if (responseLen == 0)
            {
                string msg = "Response is empty";
                throw new Exception($"Ralvevex native error code: {responseLen}. {msg}");
            }
            else
            {
                string nativeErrorMsg = Marshal.PtrToStringUTF8(getNativeError());
                throw new Exception($"Ralvevex native error code: {responseLen}. {nativeErrorMsg}");
            }
        }

        /// <summary>
        /// Retries loading when the delegate is null. If the retry also fails, the call through the
        /// null delegate throws NullReferenceException.
        /// </summary>
        static internal int RegisterOptimizedRoute(string libraryName)
        {
            if (registerOptimizedRoute is null)
            {
                LoadLibraryAndFunctions();
            }
            return registerOptimizedRoute(libraryName);
        }

        /// <summary>
        /// Signatures the native exports are bound to. GetDelegateForFunctionPointer cannot check
        /// them, so they have to match the native functions.
        /// </summary>
        private delegate int ActivateDelegate(string email, string licenceKey, string proxyHost, string proxyUserName, string proxyUserPassword);
        private delegate IntPtr GetNativeErrorDelegate();
        private delegate int ReadResponseDelegate(byte[] responseByteArray, int responseByteArrayLen);
        private delegate int RegisterOptRouteDelegate(string libraryName);
        private delegate int SendCommandDelegate(byte[] messageByteArray, int messageByteArrayLen);
    }
}
