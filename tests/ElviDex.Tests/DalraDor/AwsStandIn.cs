/*
 * Runs the local AWS server script under python3 on a free loopback port and waits until it
 * answers HTTP. It then points the AWS SDK at credentials and config files in a fresh temp folder,
 * the same folder the script is given with --dir. Through the plug-in's client factory it creates
 * the bucket and the table. Dispose kills the process and deletes the folder, and a constructor
 * failure calls Dispose before rethrowing, so a failed start leaves neither behind.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Amazon.S3;
using Amazon.S3.Model;
using SdForGhIocContainer = ElviDex.Public.Grasshopper.Utils.IocContainer;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// Starts the AWS stand-in (stubs/Aws/moto-server.py) on a free port, points the AWS SDK at it through the profile
    /// DalraDor it writes (the environment variables of the AWS configuration files) and creates the bucket "bucket"
    /// and the table "T" (key "id", a string) through the plug-in's client factory.
    /// </summary>
    public sealed class AwsStandIn : IDisposable
    {
        private readonly Process process;
        /// <summary>
        /// The GUID in "N" format makes the folder unique to each instance.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dalrador-aws-" + Guid.NewGuid().ToString("N"));

        public AwsStandIn()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the build output until a folder holds ElviDex.sln; if none does, root
            // becomes null and Path.Combine throws.
            while (!File.Exists(Path.Combine(root, "ElviDex.sln")))
                root = Path.GetDirectoryName(root);
            // Port 0 lets the OS pick a free port; the listener is stopped at once so the script
            // can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            process = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(root, "stubs", "Aws", "moto-server.py")}\" --port {port} --dir \"{folder}\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
            });
            // Output is redirected and drained by empty handlers so a full pipe buffer cannot
            // block the server.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            try
            {
                using (var http = new HttpClient())
                    for (var i = 0; ; i++)
                    {
                        // Any HTTP response, even an error status, counts as ready; only a failed
                        // connection throws. That gives 150 retries of 200 ms, about 30 s; on the
                        // next failure the filter is false and the exception reaches the catch
                        // below.
                        try { http.GetAsync($"http://127.0.0.1:{port}/").Wait(); break; }
                        catch (AggregateException) when (i < 150) { Thread.Sleep(200); }
                    }
                // These must be set before the factory creates clients, so the SDK reads the
                // folder's files.
                Environment.SetEnvironmentVariable("AWS_SHARED_CREDENTIALS_FILE", Path.Combine(folder, "credentials"));
                Environment.SetEnvironmentVariable("AWS_CONFIG_FILE", Path.Combine(folder, "config"));

                Xunit.Assert.Empty(DalraDorPlugIn.Loaded.Messages);
                var s3 = (IAmazonS3)SdForGhIocContainer.AwsClientFactoryPublic.GetS3Client();
                s3.PutBucketAsync(new PutBucketRequest { BucketName = "bucket" }).Wait();
                // S3 is assigned only once the bucket exists.
                S3 = s3;
                var dynamoDb = (IAmazonDynamoDB)SdForGhIocContainer.AwsClientFactoryPublic.GetDynamoDBv2Client();
                // Table T has a string hash key "id" and on-demand billing, so no throughput needs
                // to be given.
                dynamoDb.CreateTableAsync(new CreateTableRequest
                {
                    TableName = "T",
                    KeySchema = new List<KeySchemaElement> { new KeySchemaElement("id", KeyType.HASH) },
                    AttributeDefinitions = new List<AttributeDefinition> { new AttributeDefinition("id", ScalarAttributeType.S) },
                    BillingMode = BillingMode.PAY_PER_REQUEST,
                }).Wait();
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        public IAmazonS3 S3 { get; }

        public void Dispose()
        {
            // Kill is skipped when the server has already stopped.
            if (!process.HasExited)
                process.Kill();
            process.Dispose();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }
}
