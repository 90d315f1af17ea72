using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Install.Common;
using Install.Common.Log;
using Install.Properties;

namespace Install.Model
{
    /// <summary>
    /// Downloads files from the content server and keeps the outcome of the last call, which the
    /// callers read right after awaiting it.
    /// </summary>
    public static class DownloadHelper
    {
        /// <summary>
        /// One client for the whole process.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Gets or sets a value indicating whether the last call ended in an exception that is not
        /// an answer of the server (bad address, local file not writable, ...).
        /// </summary>
        public static bool IsException { get; set; }

        /// <summary>
        /// Gets or sets the code of the last failure: "CONF-" and the HTTP status, or "APP-H" and
        /// the HRESULT of the exception; empty when the last call succeeded.
        /// </summary>
        public static string StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the error of the last download; the default value means no error.
        /// </summary>
        public static DownloadErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Downloads the file at url to localPath.
        /// </summary>
        /// <param name="url">file URL</param>
        /// <param name="localPath">local file path</param>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>localPath, or null when the download failed (see ErrorCode)</returns>
        public static async Task<string> DownLoadFileAsync(string url, string localPath, CancellationToken cancellationToken)
        {
            Logger.WriteDebugging("START");
            Reset();
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        SetHttpError(response.StatusCode);
                        Logger.WriteDebugging("Download {0} : {1}", url, StatusCode);
                        return null;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(localPath)));
                    using (FileStream file = new FileStream(localPath, FileMode.Create, FileAccess.Write))
                    {
                        await response.Content.CopyToAsync(file, cancellationToken).ConfigureAwait(false);
                    }
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
                // A cancel by the user ends the download as cancelled; the partial file goes.
                Utilities.DeleteFile(localPath);
                throw new TaskCanceledException();
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                // No answer from the server (no connection, name not resolved, timeout).
                Logger.WriteError(ex, false);
                ErrorCode = DownloadErrorCode.ConnectFailure;
                StatusCode = HresultCode(ex);
                return null;
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
                Utilities.DeleteFile(localPath);
                IsException = true;
                ErrorCode = DownloadErrorCode.UnknownError;
                StatusCode = HresultCode(ex);
                return null;
            }

            Logger.WriteDebugging("END");
            return localPath;
        }

        /// <summary>
        /// Tells whether the server has a file at url. A missing file or an unreachable server
        /// gives false; any other failure also sets IsException and StatusCode.
        /// </summary>
        /// <param name="url">file URL</param>
        /// <returns>true if the server answers with success</returns>
        public static async Task<bool> IsUrlExist(string url)
        {
            Logger.WriteDebugging("START");
            Reset();
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, url))
                using (HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false))
                {
                    Logger.WriteDebugging("{0} : {1}", url, (int)response.StatusCode);
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                Logger.WriteError(ex, false);
                return false;
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex, false);
                IsException = true;
                StatusCode = HresultCode(ex);
                return false;
            }
        }

        /// <summary>
        /// Shows the unknown-error message with the StatusCode of the last failure.
        /// </summary>
        public static void ShowMessageException()
        {
            Utilities.RunInUiThreadSync(() =>
            {
                ConfirmMessageUtils.ShowConfirmMessageOverPopup(new ConfirmMessageSettings { MessageType = MessageType.Error, MessageHeader = Resources.UI_ERROR_TITLE, MessageContent = Resources.MSG_UNKNOWN_ERROR, MessageError = StatusCode });
            });
        }

        /// <summary>
        /// Clears the outcome of the previous call.
        /// </summary>
        private static void Reset()
        {
            IsException = false;
            StatusCode = string.Empty;
            ErrorCode = default(DownloadErrorCode);
        }

        /// <summary>
        /// Sorts an HTTP status into the error codes the callers handle.
        /// </summary>
        /// <param name="status">HTTP status of the answer</param>
        private static void SetHttpError(HttpStatusCode status)
        {
            StatusCode = string.Format(CultureInfo.InvariantCulture, "CONF-{0}", (int)status);
            switch (status)
            {
                case HttpStatusCode.NotFound:
                    ErrorCode = DownloadErrorCode.FileSettingNotFound;
                    break;
                case HttpStatusCode.InternalServerError:
                    ErrorCode = DownloadErrorCode.InternalServerError;
                    break;
                default:
                    ErrorCode = DownloadErrorCode.UnknownError;
                    break;
            }
        }

        /// <summary>
        /// Code of an exception, e.g. "APP-H80004005".
        /// </summary>
        /// <param name="ex">exception</param>
        /// <returns>code</returns>
        private static string HresultCode(Exception ex)
        {
            return string.Format(CultureInfo.InvariantCulture, "APP-H{0:X}", ex.HResult);
        }
    }
}
