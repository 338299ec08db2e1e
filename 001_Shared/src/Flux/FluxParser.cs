using System;
using System.IO;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Flux.Interceptors;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux
{
    public class CorruptFluxFileException : Exception
    {
        public CorruptFluxFileException() { }

        public CorruptFluxFileException(string message)
            : base(message) { }

        public CorruptFluxFileException(string message, Exception inner)
            : base(message, inner) { }
    }

    /// <summary>
    /// This class handles basic parsing and "saving" of files in the Flux logging format.
    /// This class has been modified to also handle snipping off the signature (used for submit
    /// functionality on Eclipse master devices).
    /// </summary>
    public class FluxParser : IDisposable
    {
        #region Properties

        public FluxParserConfigurationOptions Options { get; set; }
        public FluxInterceptor Interceptor { get; set; }

        #endregion Properties

        #region Constructors

        public FluxParser()
        {
            this.Options = new FluxParserConfigurationOptions();
            this.Interceptor = new FluxInterceptor();
        }

        public FluxParser(FluxInterceptor interceptor)
            : this(new FluxParserConfigurationOptions())
        {
            this.Interceptor = interceptor;
        }

        public FluxParser(FluxInterceptor interceptor, FluxParserConfigurationOptions options)
            : this(options)
        {
            this.Interceptor = interceptor;
        }

        public FluxParser(FluxParserConfigurationOptions options)
            : this()
        {
            this.Options = options;
        }

        #endregion Constructors

        /// <summary>
        /// Reads the specified flux string without verifying its hash.
        /// </summary>
        /// <param name="rawFlux">The raw flux.</param>
        /// <returns></returns>
        public FluxDocument Read(string rawFlux)
        {
            using (var ms = new MemoryStream(rawFlux.ToBytes()))
            using (var sr = new StreamReader(ms))
            {
                return Read(sr);
            }
        }

        /// <summary>
        /// Reads a stream of text, validating, profiling, splitting, and writing
        /// it into FluxDocument object representation of that text.
        /// </summary>
        /// <param name="streamReader">The stream to read from.</param>
        /// <returns>FluxDocument.</returns>
        public FluxDocument Read(StreamReader streamReader)
        {
            FluxDocument doc = new FluxDocument();
            var fileLine = string.Empty;

            while ((fileLine = streamReader.ReadLine()) != null)
            {
                var line = new FluxLine(fileLine);
                if (!Interceptor.ShouldIncludeLine(line)) { continue; }

                doc.Lines.Add(line);
                try
                {
                    FluxRecord record = null;
                    switch (line.Type)
                    {
                        case FluxRecordTypes.DutyChange:
                            record = line.ToDutyChange();
                            break;

                        case FluxRecordTypes.Waypoint:
                            record = line.ToWaypoint();
                            break;

                        case FluxRecordTypes.Setting:
                            record = line.ToSetting();
                            break;

                        case FluxRecordTypes.PersonalUse:
                            record = line.ToPersonalUseSetting();
                            break;

                        case FluxRecordTypes.VehicleDefect:
                            record = line.ToVehicleDefect();
                            break;

                        case FluxRecordTypes.EditAuthorization:
                            record = line.ToEditAuthorization();
                            break;

                        case FluxRecordTypes.DataDiagnostics:
                            record = line.ToDataDiagnostic();
                            break;

                        case FluxRecordTypes.Device:
                            var device = new FluxDevice(line);
                            Interceptor.OnFluxDevice(device);
                            doc.SetDevice(device);
                            break;

                        case FluxRecordTypes.Signature:
                            doc.SetSignature(doc.Signature ?? new FluxSignature(line));
                            break;

                        case FluxRecordTypes.Submit:
                            doc.SetSubmit(line.ToSubmit());
                            break;

                        default:
                            line.HasError = true;
                            if (!Options.IgnoreInvalidLines)
                            {
                                var er = line.ToErrorRecord("Unknown record type.");
                                Interceptor.OnError(er);
                                doc.AddRecord(er);
                            }
                            break;
                    }
                    if (record != null)
                    {
                        Interceptor.AfterParseRecord(record);
                        doc.AddRecord(record);
                    }
                }
                catch (Exception ex)
                {
                    line.HasError = true;
                    if (!Options.IgnoreInvalidLines)
                    {
                        var er = line.ToErrorRecord(ex.Message);
                        Interceptor.OnError(er);
                        doc.AddRecord(er);
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// There's no real way to tell if a FLUX file is valid without server
        /// interaction or removing the Flux username and password, importing, and comparing
        /// the results of the import with the official version. An inconsistency
        /// in the logging device could lead to years lost on a project doing that.
        /// Thus, this function only accepts empty files and files whose signature
        /// line holds the SHA-256 (hex) of the lines before it and the secret key.
        /// </summary>
        /// <param name="rawFlux"></param>
        /// <param name="secretKey"></param>
        /// <returns></returns>
        public bool IsValidFluxFile(string rawFlux, string secretKey)
        {
            if (string.IsNullOrEmpty(rawFlux))
            {
                return true;
            }

            var fullFluxPayload = SplitPayload(rawFlux);

            if (fullFluxPayload.SignatureLine != null && fullFluxPayload.SignatureLine.Contains("| |EOBR  |SIG  |"))
            {
                var hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(fullFluxPayload.Data + secretKey));
                return string.Equals(fullFluxPayload.Sha256Signature, Convert.ToHexString(hash), StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        public static FluxPayload SplitPayload(string rawFlux)
        {
            var fullFluxPayload = new FluxPayload();

            if (rawFlux.Length > 70)
            {
                while (rawFlux.EndsWith("\r\n"))
                {
                    rawFlux = rawFlux.TrimEnd('\n');
                    rawFlux = rawFlux.TrimEnd('\r');
                }

                var i = rawFlux.LastIndexOf("\r\n", StringComparison.Ordinal);
                fullFluxPayload.Data = rawFlux.Substring(0, i + 2);

                var fluxLine = new FluxLine(rawFlux.Substring(i + 2));
                fullFluxPayload.SignatureLine = fluxLine.Raw;

                var sig = new FluxSignature(fluxLine);
                fullFluxPayload.Sha256Signature = sig.Hash;
            }
            return fullFluxPayload;
        }

        public void Dispose()
        {
            Options.Dispose();
            Options = null;
            Interceptor = null;
        }
    }

    public class FluxParserConfigurationOptions : IDisposable
    {
        public FluxParserConfigurationOptions()
        {
        }

        public Logbook.Configuration.ISecurityProvider Validator { get; set; }
        public bool IgnoreInvalidLines { get; set; } = false;

        public void Dispose()
        {
            Validator = null;
        }
    }
}
