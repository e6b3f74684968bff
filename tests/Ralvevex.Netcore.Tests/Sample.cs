/*
 * Target type for ReceivingTests, with known starting values and two generic methods whose results
 * name their type arguments.
 */
namespace Ralvevex.Netcore.Tests
{
    public class Sample
    {
        public static int Counter = 1;

        public string Name { get; set; } = "none";

        public int Size = 1;

        public static string TypeNames<T1, T2>()
        {
            return typeof(T1).Name + typeof(T2).Name;
        }

        public string Describe<T>(int count)
        {
            return typeof(T).Name + count;
        }
    }
}
