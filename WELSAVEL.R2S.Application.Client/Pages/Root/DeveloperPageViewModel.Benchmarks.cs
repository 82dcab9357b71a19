/*
 * Times a big-integer factorial, a LINQ query that sums table-based base-2 logarithms, and object
 * round trips through the DataContractSerializer and System.Text.Json. Each stopwatch starts after
 * the set-up, so only the measured work is timed. The LINQ and serialisation runs add to running
 * totals and append a line to their logs, while the factorial run overwrites its duration.
 */
using System.Diagnostics;
using System.Numerics;
using System.Runtime.Serialization;
using System.Text.Json;

namespace WELSAVEL.R2S.Application.Client.Pages.Root;

public partial class DeveloperPageViewModel
{
    private const int SerializationIterations = 10000;

    /// <summary>
    /// Fills the lookup used by Log2 once, before any instance exists.
    /// </summary>
    static DeveloperPageViewModel()
    {
        MultiplyDeBruijnBitPosition = [0, 9, 1, 10, 13, 21, 2, 29, 11, 14, 16, 18, 22, 25, 3, 30, 8, 12, 20, 28, 15, 17, 24, 7, 19, 27, 23, 6, 26, 5, 4, 31];
    }

    public DeveloperPageViewModel()
    {
        RefreshPageTitle();
    }

    /// <summary>
    /// Times the factorial of <paramref name="n"/> in big integers.
    /// </summary>
    public void RunFactorialBenchmark(int n)
    {
        var stopwatch = Stopwatch.StartNew();

        // Reset on each run so that a repeat does not multiply the previous result. For n = 5 the
        // loop gives 2·3·4·5 = 120; for n below 2 the result stays one.
        currentN = BigInteger.One;
        for (var i = 2; i <= n; i++)
        {
            currentN *= i;
        }

        FactorialDuration = stopwatch.Elapsed;
    }

    /// <summary>
    /// Times a LINQ query over a large array: the sum of the base-2 logarithms of its even numbers.
    /// </summary>
    public void RunLinqBenchmark()
    {
        // Built on the first run only and kept, so later runs time the query and not the array.
        numbers ??= Enumerable.Range(1, ArraySize).ToArray();

        var stopwatch = Stopwatch.StartNew();
        var sum = numbers.Where(number => number % 2 == 0).Select(Log2).Sum();
        var elapsed = stopwatch.Elapsed;

        totalDurationOfLinqTests += elapsed;
        LinqDurationLog += $"{elapsed.TotalMilliseconds:0.000} ms (sum {sum}, total {totalDurationOfLinqTests.TotalMilliseconds:0.000} ms){Environment.NewLine}";
    }

    /// <summary>
    /// Times serialising and reading back a small object with the <see cref="DataContractSerializer"/>.
    /// </summary>
    public void RunDataContractSerializerBenchmark()
    {
        // Created before the stopwatch starts, so its set-up is not timed.
        var serializer = new DataContractSerializer(typeof(SimpleSerializableObject));
        simpleSerializableObject.Value = nameof(DataContractSerializer);

        var stopwatch = Stopwatch.StartNew();
        for (var i = 0; i < SerializationIterations; i++)
        {
            using var stream = new MemoryStream();
            serializer.WriteObject(stream, simpleSerializableObject);
            // Writing left the stream at its end, so it is rewound for ReadObject to read the
            // object just written.
            stream.Position = 0;
            serializer.ReadObject(stream);
        }

        var elapsed = stopwatch.Elapsed;
        totalDurationOfDcsTests += elapsed;
        DataContractSerializerDurationLog += $"{SerializationIterations} round trips: {elapsed.TotalMilliseconds:0.000} ms (total {totalDurationOfDcsTests.TotalMilliseconds:0.000} ms){Environment.NewLine}";
    }

    /// <summary>
    /// Times serialising and reading back a small object as JSON, with the generated serialisation code.
    /// </summary>
    public void RunJsonSerializationBenchmark()
    {
        simpleSerializableObject.Value = nameof(JsonSerializer);

        var stopwatch = Stopwatch.StartNew();
        for (var i = 0; i < SerializationIterations; i++)
        {
            var json = JsonSerializer.Serialize(simpleSerializableObject, JsonBenchmarkingContext.Default.SimpleSerializableObject);
            JsonSerializer.Deserialize(json, JsonBenchmarkingContext.Default.SimpleSerializableObject);
        }

        var elapsed = stopwatch.Elapsed;
        totalDurationOfJsonTests += elapsed;
        JsonSerializationDurationLog += $"{SerializationIterations} round trips: {elapsed.TotalMilliseconds:0.000} ms (total {totalDurationOfJsonTests.TotalMilliseconds:0.000} ms){Environment.NewLine}";
    }

    protected override string GetPageTitle() => "Developer";

    /// <summary>
    /// Returns the position of the highest set bit of a positive value. The shifts copy that bit
    /// into every lower bit, so 10 (1010) becomes 15 (1111). The top five bits of the product then
    /// index the table, giving 3.
    /// </summary>
    private static int Log2(int value)
    {
        var v = (uint)value;
        v |= v >> 1;
        v |= v >> 2;
        v |= v >> 4;
        v |= v >> 8;
        v |= v >> 16;

        return MultiplyDeBruijnBitPosition[(v * 0x07C4ACDDu) >> 27];
    }
}
