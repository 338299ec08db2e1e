using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace Eclipse.Logbook.Web
{
    /// <summary>
    /// Provides static methods for uploading/downloading files using WebRequest
    /// </summary>
    public static class WebFiles
    {
        /// <summary>
        /// Upload a number of files to a destination URL using the HTTP multipart form
        /// POST method (see http://www.w3.org/TR/html4/interact/forms.html#h-17.13.4 for
        /// more info)
        /// </summary>
        /// <param name="url">Destination URL for POST, which will accept multipart form data</param>
        /// <param name="files">IEnumerable list of UploadFile instances.  Note that Stream in
        /// each instance will be read until it is closed, so you may need to close them
        /// yourself if desired</param>
        /// <param name="formFields">NameValueCollection of additional form fields to add to
        /// request</param>
        /// <param name="stripFilePath">whether or not to strip the path from the filename</param>
        public static byte[] Upload(string url, IEnumerable<UploadFile> files, NameValueCollection formFields, bool stripFilePath)
        {
            WebRequest webRequest = WebRequest.Create(url);
            webRequest.Method = "POST";
            // The boundary comes from the clock ticks in hex, so it varies per call but is not
            // guaranteed absent from the file content.
            string boundary = "---------------------------" +
                DateTime.Now.Ticks.ToString("x", NumberFormatInfo.InvariantInfo);
            webRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            // The header carries the bare boundary; each delimiter in the body is that boundary
            // prefixed with "--", as multipart requires.
            boundary = "--" + boundary;

            using (Stream requestStream = webRequest.GetRequestStream())
            {
                // Write the additional form fields
                foreach (string key in formFields.Keys)
                {
                    // Each part is a delimiter line, headers, a blank line, the content, then
                    // CRLF.
                    byte[] formItemBytes = Encoding.ASCII.GetBytes(boundary + "\r\n");
                    requestStream.Write(formItemBytes, 0, formItemBytes.Length);
                    formItemBytes = Encoding.ASCII.GetBytes(string.Format(
                        "Content-Disposition: form-data; name=\"{0}\"{1}{1}", key, "\r\n"));
                    requestStream.Write(formItemBytes, 0, formItemBytes.Length);
                    // Field values are sent as UTF-8, while the header lines are ASCII.
                    formItemBytes = Encoding.UTF8.GetBytes(formFields[key] + "\r\n");
                    requestStream.Write(formItemBytes, 0, formItemBytes.Length);
                }

                // Write the files
                foreach (UploadFile file in files)
                {
                    byte[] fieldBytes = Encoding.ASCII.GetBytes(boundary + "\r\n");
                    requestStream.Write(fieldBytes, 0, fieldBytes.Length);
                    string filename = stripFilePath
                        ? Path.GetFileName(file.Filename)
                        : file.Filename;
                    // The filename is encoded as UTF-8 so that non-ASCII names survive.
                    fieldBytes = Encoding.UTF8.GetBytes(string.Format(
                        "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"{2}",
                        file.FieldName, filename, "\r\n"));
                    requestStream.Write(fieldBytes, 0, fieldBytes.Length);
                    fieldBytes = Encoding.ASCII.GetBytes(string.Format("Content-Type: {0}{1}{1}",
                        file.ContentType, "\r\n"));
                    requestStream.Write(fieldBytes, 0, fieldBytes.Length);

                    byte[] buffer = new byte[1024];
                    int bytesRead = 0;
                    // Copies until Read returns 0. The caller's stream is left open and positioned
                    // at its end.
                    while ((bytesRead = file.Stream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        requestStream.Write(buffer, 0, bytesRead);
                    }
                    fieldBytes = Encoding.ASCII.GetBytes("\r\n");
                    requestStream.Write(fieldBytes, 0, fieldBytes.Length);
                }

                // The trailing "--" marks the final delimiter. The body must be complete before
                // GetResponse is called.
                byte[] endBoundaryBytes = Encoding.ASCII.GetBytes(boundary + "--");
                requestStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
            }

            // The whole response body is buffered in memory and returned as bytes.
            using (WebResponse response = webRequest.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
            using (MemoryStream responseContent = new MemoryStream())
            {
                byte[] buffer = new byte[1024];
                int bytesRead = 0;
                while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    responseContent.Write(buffer, 0, bytesRead);
                }
                return responseContent.ToArray();
            }
        }

        /// <summary>
        /// Download a file from a url
        /// </summary>
        /// <param name="remoteFilename">URL of the file to receive</param>
        /// <param name="localFilename">path to save the file</param>
        public static int Download(string remoteFilename, string localFilename)
        {
            // Returns the byte count written, or 0 when no response was obtained, in which case no
            // local file is created.
            int bytesProcessed = 0;
            // Function will return the number of bytes processed
            // to the caller. Initialize to 0 here.
            Stream remoteStream = null;
            Stream localStream = null;
            WebResponse response = null;
            // Use a try/catch/finally block as both the WebRequest and Stream
            // classes throw exceptions upon error
            try
            {
                // Create a request for the specified remote file name
                var request = WebRequest.Create(remoteFilename);
                if (request != null)
                {
                    // Send the request to the server and retrieve the
                    // WebResponse object 
                    response = request.GetResponse();
                    if (response != null)
                    {
                        // Once the WebResponse object has been retrieved,
                        // get the stream object associated with the response's data
                        remoteStream = response.GetResponseStream();

                        // Create the local file
                        localStream = File.Create(localFilename);

                        // Allocate a 1k buffer
                        byte[] buffer = new byte[1024];
                        // The final pass reads 0 bytes and writes nothing, so the count stays
                        // exact.
                        int bytesRead;

                        // Simple do/while loop to read from stream until
                        // no bytes are returned
                        do
                        {
                            // Read data (up to 1k) from the stream
                            bytesRead = remoteStream.Read(buffer, 0, buffer.Length);

                            // Write the data to the local file
                            localStream.Write(buffer, 0, bytesRead);

                            // Increment total bytes processed
                            bytesProcessed += bytesRead;
                        } while (bytesRead > 0);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // The error is rethrown after logging, so callers still see the failure.
                throw;
            }
            finally
            {
                // Close the response and streams objects here 
                // to make sure they're closed even if an exception
                // is thrown at some point
                if (response != null) response.Close();
                // Closing happens in finally, so handles are released on both success and failure.
                if (remoteStream != null) remoteStream.Close();
                if (localStream != null) localStream.Close();
            }
            // Return total bytes processed to caller.
            return bytesProcessed;
        }
    }
}
