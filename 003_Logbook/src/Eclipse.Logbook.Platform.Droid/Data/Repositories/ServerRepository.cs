/*
 * Wraps the logbook's server calls: vehicle join and release, personal history download, crew
 * lookup and flux uploads. Join and release finish by downloading the driver's history, which is
 * stored through the EobrFluxRepository service, and they return the result of that history step.
 * Form-post uploads go through one TryServerFetch overload that turns the JSON ServerResponse, or
 * any thrown exception, into a ValidationResponse. GetCrewmates posts directly and lets failures
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Shared.WebRequests;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Web;
using Eclipse.Plugin;
using Eclipse.Plugin.ErrorReporting;
using Newtonsoft.Json;
using OpenNETCF.IoC;

namespace Eclipse.Logbook.Data
{
	public class CrewmateModel
	{
		public int PersonId { get; set; }
		public string EmployeeNumber { get; set; }
		public string FullName { get; set; }
	}

	/// <summary>
	/// Shape of the JSON body parsed by TryServerFetch; Success decides the outcome and Message
	/// becomes either the error text or the returned value.
	/// </summary>
	public class ServerResponse
	{
		public string Result { get; set; }
		public bool Success { get; set; }
		public string Message { get; set; }
	}

	public class ServerRepository
	{
		public ValidationResponse PersonHistory(int driverGlobalId, int employmentId, string password)
		{
			var response = new ValidationResponse {Successful = true};
			var request = new LogbookPersonHistoryRequest
			{
				EmploymentId = employmentId,
				Password = password
			};

			var serverResponse = request.Get();

			// On error the failure is sent to the error reporter and returned with the server's
			// message; nothing is saved.
			if (serverResponse.HasError)
			{
				response.Successful = false;
				response.Information = serverResponse.ErrorMessage;
				ServiceLocator.Get<IErrorReporter>().Send(new Exception("Error trying to download personal history: " + serverResponse.ErrorMessage));
				return response;
			}
			
			// History is saved only after a successful request, and the raw result is also
			// returned as Value.
			RootWorkItem.Services.Get<EobrFluxRepository>().SaveDriverHistory(driverGlobalId, serverResponse.Result);
			response.Value = serverResponse.Result;
			return response;
		}

		public ValidationResponse TryJoinTruck(int driverGlobalId, int employmentId, string tractorNumber,
			string password)
		{
			var response = new ValidationResponse {Successful = true};
			var request = new LogbookJoinVehicleRequest
			{
				EmploymentId = employmentId,
				Password = password,
				TractorNumber = tractorNumber
			};

			var serverResponse = request.Get();

			if (serverResponse.HasError)
			{
				response.Successful = false;
				response.Information = serverResponse.ErrorMessage;
				ServiceLocator.Get<IErrorReporter>().Send(new Exception("Error trying to join a truck: " + serverResponse.ErrorMessage));
				return response;
			}

			// If a successful login, this will also immediately download the necessary supporting download history from the server.
			response = PersonHistory(driverGlobalId, employmentId, password);
			// The join's own response is discarded, so a successful join followed by a failed
			// history download is reported as a failure.
			return response;
		}

		public ValidationResponse TryReleaseTruck(int driverGlobalId, int employmentId, string tractorNumber,
			string password)
		{
			var response = new ValidationResponse {Successful = true};
			var request = new LogbookReleaseVehicleRequest
			{
				EmploymentId = employmentId,
				Password = password,
				TractorNumber = tractorNumber
			};

			var serverResponse = request.Get();

			if (serverResponse.HasError)
			{
				response.Successful = false;
				response.Information = serverResponse.ErrorMessage;
				ServiceLocator.Get<IErrorReporter>().Send(new Exception("Error trying to release a truck: " + serverResponse.ErrorMessage));
				return response;
			}

			// Even released from the truck immediately download person info as we still need to sync on this phone.
			response = PersonHistory(driverGlobalId, employmentId, password);
			// As with joining, the returned response comes from the history download, not from the
			// release request.
			return response;
		}

		/// <summary>
		/// The shorter overloads pass a blank filename and content type and null contents, which
		/// the full overload treats as having no attachment.
		/// </summary>
		private ValidationResponse TryServerFetch(string prettyName, string url, Dictionary<string, string> fields)
		{
			return TryServerFetch(prettyName, url, fields, "", "");
		}

		private ValidationResponse TryServerFetch(string prettyName, string url, Dictionary<string, string> fields,
			string filename)
		{
			return TryServerFetch(prettyName, url, fields, filename, "");
		}

		private ValidationResponse TryServerFetch(string prettyName, string url, Dictionary<string, string> fields,
			string filename, string contentType)
		{
			return TryServerFetch(prettyName, url, fields, filename, contentType, null);
		}

		private ValidationResponse TryServerFetch(string prettyName, string url, Dictionary<string, string> fields,
			string filename, string contentType, byte[] fileContents)
		{
			var files = new List<UploadFile>();
			// Only a non-empty filename attaches the contents, sent under form field "file"; with
			// an empty filename fileContents is ignored.
			if (filename != "")
			{
				var file = new MemoryStream(fileContents);
				files.Add(new UploadFile
				{
					Filename = filename,
					ContentType = contentType,
					FieldName = "file",
					Stream = file
				});
			}

			var response = new ValidationResponse();
			var serverResponse = new ServerResponse();
			try
			{
				var nvc = new NameValueCollection();
				foreach (var field in fields)
				{
					nvc.Add(field.Key, field.Value);
				}

				var responseData = WebFiles.Upload(url, files, nvc, false);

				serverResponse = JsonConvert.DeserializeObject<ServerResponse>(Encoding.UTF8.GetString(responseData, 0, responseData.Length));

				// A body with Success false is turned into an exception, so it shares the catch
				// path with transport and JSON errors.
				if (!serverResponse.Success)
				{
					throw new Exception(serverResponse.Message);
				}
			}
			catch (Exception e)
			{
				// Any failure gives Successful false and Information such as "Server error on
				// File-synch with server: " followed by the exception message.
				response.Successful = false;
				response.Information = "Server error on " + prettyName + ": " + e.Message;
				return response;
			}

			response.Successful = true;
			response.Information = "Successful " + prettyName;
			// On success Value carries the server's Message, not its Result.
			response.Value = serverResponse.Message;
			return response;
		}

		public List<CrewmateModel> GetCrewmates(int employmentId, string tractorNumber, string password)
		{
			var nvc = new NameValueCollection();
			nvc.Add("employmentId", employmentId.ToString());
			nvc.Add("vehicleNumber", tractorNumber);
			nvc.Add("password", password);
			// The time is formatted by the current culture's default ToString; with no try/catch
			// here, upload or parse errors reach the caller.
			nvc.Add("date", DateTime.UtcNow.ToString());
			var responseData = WebFiles.Upload(MasterServer.GetCrewUrl, new List<UploadFile>(), nvc, false);

			return JsonConvert.DeserializeObject<List<CrewmateModel>>(Encoding.UTF8.GetString(responseData, 0, responseData.Length));
		}

		public ValidationResponse SendFluxToServerAsStringWithNoArchivingOfFluxFile(string flux)
		{
			var fields = new Dictionary<string, string>
			{
				{"fluxContents", flux}
			};
			// Posts the text as field fluxContents to the lite parse endpoint, with no file part.
			return TryServerFetch("String-synch with server", MasterServer.TempFluxParseUrl, fields);
		}

		public ValidationResponse SendFluxToServerAsFile(byte[] fluxFileContents)
		{
			// Sends the bytes as flux.txt, text/plain, with no other form fields.
			return TryServerFetch("File-synch with server", MasterServer.FluxUploadUrl, new Dictionary<string, string>(),
				"flux.txt", "text/plain", fluxFileContents);
		}

		public ValidationResponse SendNewDataToServer(string contents)
		{
			// Delegates to the string upload path, so it also goes to the lite parse endpoint.
			return SendFluxToServerAsStringWithNoArchivingOfFluxFile(contents);
		}
	}
}
