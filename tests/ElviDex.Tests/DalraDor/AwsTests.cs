/*
 * Through the plug-in's components, writes an item to table T and reads it back, reads a key that
 * was never written, and imports one text object put into the bucket plus one that is absent. The
 * write is solved before the read components are placed, so the item with id 42 exists when they
 * run. The AWS fixture is shared by the class, and the folder and server live until the class
 * finishes.
 */
using Amazon.S3.Model;
using Grasshopper.Kernel;
using Host;
using Xunit;

namespace ElviDex.Tests.DalraDor
{
    /// <summary>
    /// The hidden AWS integrations against the AWS stand-in: DynamoDB output and input, and an s3:// URI in a file input.
    /// The canvas is global: one collection.
    /// </summary>
    [Collection("Rhino host script")]
    public class AwsTests : IClassFixture<AwsStandIn>
    {
        private readonly AwsStandIn aws;
        private readonly Canvas canvas = new Canvas();

        public AwsTests(AwsStandIn aws)
        {
            this.aws = aws;
        }

        /// <summary>A JSON object as a user gives it to the DynamoDB components: Parse JSON into a JSON Object parameter.</summary>
        private GH_Component DynamoDb(string component, string json)
        {
            var parse = (IGH_Component)canvas.Add("Parse JSON");
            canvas.SetInput(parse, "JSON", "text:" + json);
            var jsonObject = (IGH_Param)canvas.Add("JSON Object");
            canvas.Wire(Canvas.Output(parse, "Object"), jsonObject);
            var dynamoDb = (GH_Component)canvas.Add(component);
            canvas.Wire(jsonObject, Canvas.Input(dynamoDb, "Object"));
            // The name matches the table the fixture created.
            canvas.SetInput(dynamoDb, "TableName", "text:T");
            return dynamoDb;
        }

        private GH_Component ImportText(string uri)
        {
            var import = (GH_Component)canvas.Add("Import Text");
            canvas.SetInput(import, "URI", "text:" + uri);
            return import;
        }

        [Fact]
        public void DynamoDbOutputAndInputAndS3FileInput()
        {
            // The id is a string, to match the table's string key; w is a number and is read back
            // as 3.
            var output = DynamoDb("ElviDexDynamoDbOutput", "{\"id\":\"42\",\"w\":3}");
            canvas.Solve();
            // No warnings or errors is taken to mean the put succeeded.
            Assert.Empty(output.RuntimeMessages(GH_RuntimeMessageLevel.Warning).Concat(output.RuntimeMessages(GH_RuntimeMessageLevel.Error)));

            // The object goes straight in through the fixture's client, so only reading depends on
            // the component.
            aws.S3.PutObjectAsync(new PutObjectRequest { BucketName = "bucket", Key = "notes/readme.txt", ContentBody = "stored in S3", ContentType = "text/plain" }).Wait();
            var input = DynamoDb("ElviDexDynamoDbInput", "{\"id\":\"42\"}");
            // Id 43 is never written, so this read must fail with the item-not-found error.
            var missing = DynamoDb("ElviDexDynamoDbInput", "{\"id\":\"43\"}");
            var text = ImportText("s3://bucket/notes/readme.txt");
            var missingText = ImportText("s3://bucket/notes/none.txt");
            canvas.Solve();

            // ScriptVariable unwraps the goo to the JObject the component returned.
            var item = (ElviDex.Newtonsoft.Json.Linq.JObject)Canvas.Output(input, "Object").VolatileData.AllData(true).Single().ScriptVariable();
            Assert.Equal(("42", 3), ((string)item["id"], (int)item["w"]));
            Assert.Equal("Getting object from DynamoDB failed: item not found.", Assert.Single(missing.RuntimeMessages(GH_RuntimeMessageLevel.Error)));
            // Filename is the key's last segment.
            Assert.Equal(new object[] { "stored in S3", "readme.txt" },
                new[] { "Text", "Filename" }.Select(o => Canvas.Output(text, o).VolatileData.AllData(true).Single().ScriptVariable()));
            // Only the prefix is checked because the rest of the exception text is not fixed.
            Assert.StartsWith("Could not read from URI: Amazon.S3.Model.NoSuchKeyException: ", Assert.Single(missingText.RuntimeMessages(GH_RuntimeMessageLevel.Error)));
        }
    }
}
