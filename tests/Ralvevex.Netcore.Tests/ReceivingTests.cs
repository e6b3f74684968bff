/*
 * Each test sends commands through Host, so every request and reply crosses native memory as
 * encoded bytes. Objects made on the receiving side come back as Reference commands holding a
 * string key. Later commands pass that key inside a Reference command to act on the same object.
 * Setters answer 0, and failures come back as Exception replies rather than being thrown here.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Ralvevex.Netcore.Core;
using Ralvevex.Netcore.Core.Protocol;
using Ralvevex.Netcore.Utils;
using Xunit;
using static Ralvevex.Netcore.Tests.Host;

namespace Ralvevex.Netcore.Tests
{
    public class ReceivingTests
    {
        /// <summary>
        /// A type is named by a nested GetType command. SampleType uses the test class's full name.
        /// </summary>
        private static readonly Command MathType = Cmd(CommandType.GetType, "System.Math");
        private static readonly Command SampleType = Cmd(CommandType.GetType, typeof(Sample).FullName);

        private static object Value(Command reply)
        {
            Assert.Equal(CommandType.Value, reply.CommandType);
            return reply.Payload[0];
        }

        /// <summary>
        /// Rebuilds the key as a Reference command so it can be sent back as an argument.
        /// </summary>
        private static Command Reference(Command reply)
        {
            Assert.Equal(CommandType.Reference, reply.CommandType);
            return Cmd(CommandType.Reference, reply.Payload[0]);
        }

        [Fact]
        public void CreateInstanceCountsReceiversAndHeartBeatAnswers49And48()
        {
            var first = ReceiverExternal.CreateInstance(IntPtr.Zero, 0);
            // Only the step of one between two calls is asserted, because other tests and Host
            // also create receivers.
            Assert.Equal(first + 1, ReceiverExternal.CreateInstance(IntPtr.Zero, 0));
            // HeartBeat has SendCommand's shape, so Call reads its reply through ReadResponse.
            Assert.Equal(new byte[] {49, 48}, Call(ReceiverExternal.HeartBeat, new byte[] {1, 2, 3}));
        }

        [Fact]
        public void LoadLibraryLoadsByNameAndByPath()
        {
            Assert.Equal(0, Value(Send(Cmd(CommandType.LoadLibrary, "System.Web.HttpUtility"))));
            var encode = Cmd(CommandType.InvokeStaticMethod, Cmd(CommandType.GetType, "System.Web.HttpUtility"), "UrlEncode", "a b");
            Assert.Equal("a+b", Value(Send(encode)));

            var path = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "System.Net.WebClient.dll");
            // LoadLibrary takes either an assembly name or a file path and answers 0. A type from
            // the loaded assembly then resolves by name.
            Assert.Equal(0, Value(Send(Cmd(CommandType.LoadLibrary, path))));
            Assert.Equal(CommandType.Reference, Send(Cmd(CommandType.GetType, "System.Net.WebClient")).CommandType);
        }

        [Fact]
        public void GetTypeAnswersAReferenceToTheType()
        {
            var reply = Send(MathType);
            Assert.Equal(CommandType.Reference, reply.CommandType);
            // The key resolves in ReferencesCache to the Type object itself.
            Assert.Equal(typeof(Math), ReferencesCache.GetInstance().ResolveReference((string) reply.Payload[0]));
        }

        [Fact]
        public void InvokeStaticMethodAnswersTheResult()
        {
            Assert.Equal(7, Value(Send(Cmd(CommandType.InvokeStaticMethod, MathType, "Max", 3, 7))));
        }

        [Fact]
        public void StaticFieldIsWrittenAndRead()
        {
            // Counter starts at 1, so reading 42 shows the write. The value stays for later tests,
            // which run one at a time.
            Assert.Equal(0, Value(Send(Cmd(CommandType.SetStaticField, SampleType, "Counter", 42))));
            Assert.Equal(42, Value(Send(Cmd(CommandType.GetStaticField, SampleType, "Counter"))));
        }

        [Fact]
        public void InstanceIsHeldUntilItsReferenceIsDestructed()
        {
            // With only a type, the instance is built without constructor arguments, and Name
            // starts as "none".
            var sample = Reference(Send(Cmd(CommandType.CreateClassInstance, SampleType)));
            Assert.Equal("none", Value(Send(Cmd(CommandType.GetInstanceField, sample, "Name"))));

            // DestructReference takes the bare key rather than a Reference command. Once it is
            // gone, the same reference answers an Exception.
            Send(Cmd(CommandType.DestructReference, sample.Payload[0]));
            Assert.Equal(CommandType.Exception, Send(Cmd(CommandType.GetInstanceField, sample, "Name")).CommandType);
        }

        [Fact]
        public void InvokeInstanceMethodRunsOnTheReferencedInstance()
        {
            // Items after the type are constructor arguments, so this builds StringBuilder("ab").
            var builder = Reference(Send(Cmd(CommandType.CreateClassInstance, Cmd(CommandType.GetType, "System.Text.StringBuilder"), "ab")));
            Send(Cmd(CommandType.InvokeInstanceMethod, builder, "Append", "cd"));
            Assert.Equal("abcd", Value(Send(Cmd(CommandType.InvokeInstanceMethod, builder, "ToString"))));
        }

        [Fact]
        public void InstancePropertyAndFieldAreWrittenAndRead()
        {
            var sample = Reference(Send(Cmd(CommandType.CreateClassInstance, SampleType)));
            Assert.Equal(0, Value(Send(Cmd(CommandType.SetInstanceField, sample, "Name", "set"))));
            Assert.Equal("set", Value(Send(Cmd(CommandType.GetInstanceField, sample, "Name"))));

            // SetInstanceField handles the field Size as well as the property Name.
            Assert.Equal(0, Value(Send(Cmd(CommandType.SetInstanceField, sample, "Size", 4))));
            Assert.Equal(4, Value(Send(Cmd(CommandType.GetInstanceField, sample, "Size"))));
        }

        [Fact]
        public void ArrayIsBuiltChangedMeasuredAndRetrieved()
        {
            var array = Reference(Send(Cmd(CommandType.Array, 1, 2, 3)));
            // The value comes before the index, so 9 goes to index 1 and {1, 2, 3} becomes {1, 9,
            // 3}. Size answers 3 both with no extra argument and with 0.
            Assert.Equal(0, Value(Send(Cmd(CommandType.ArraySetItem, array, 9, 1))));
            Assert.Equal(9, Value(Send(Cmd(CommandType.ArrayGetItem, array, 1))));
            Assert.Equal(3, Value(Send(Cmd(CommandType.ArrayGetSize, array))));
            Assert.Equal(3, Value(Send(Cmd(CommandType.ArrayGetSize, array, 0))));
            Assert.Equal(1, Value(Send(Cmd(CommandType.ArrayGetRank, array))));

            var retrieved = Send(Cmd(CommandType.RetrieveArray, array));
            Assert.Equal(CommandType.Array, retrieved.CommandType);
            // RetrieveArray answers an Array command whose payload holds the elements, not a
            // reference.
            Assert.Equal(new object[] {1, 9, 3}, retrieved.Payload);
        }

        [Fact]
        public void CastConvertsAValueAndAnArray()
        {
            // Cast takes a type name and a value, so 5 comes back as 5L. Given an Array command
            // and an array type name, it answers a reference to the converted array.
            Assert.Equal(5L, Value(Send(Cmd(CommandType.Cast, "System.Int64", 5))));

            var longs = Reference(Send(Cmd(CommandType.Cast, "System.Int64[]", Cmd(CommandType.Array, 1, 2))));
            Assert.Equal(new object[] {1L, 2L}, Send(Cmd(CommandType.RetrieveArray, longs)).Payload);
        }

        [Fact]
        public void GenericMethodsTakeOneTypeNameOrAnArrayOfThem()
        {
            var typeNames = Cmd(CommandType.Array, "System.Int32", "System.String");
            // Type arguments come as an Array command of names, in order, which gives
            // "Int32String".
            Assert.Equal("Int32String", Value(Send(Cmd(CommandType.InvokeGenericStaticMethod, SampleType, "TypeNames", typeNames))));

            var sample = Cmd(CommandType.CreateClassInstance, SampleType);
            // The instance may be a CreateClassInstance command instead of a reference. One type
            // name then the argument 3 gives "Int64" + 3.
            Assert.Equal("Int643", Value(Send(Cmd(CommandType.InvokeGenericMethod, sample, "Describe", "System.Int64", 3))));
        }

        [Fact]
        public void FailureAnswersAnExceptionThatIsThrownBackAsItsType()
        {
            var reply = Send(Cmd(CommandType.InvokeStaticMethod, MathType, "Missing", 1));
            Assert.Equal(CommandType.Exception, reply.CommandType);
            Assert.Equal("System.Exception", reply.Payload[2]);
            Assert.Equal("Method Missing not found for type: System.Math", reply.Payload[3]);
            // throwException rebuilds the exception from items 2 and 3 and returns it.
            Assert.StartsWith("Method Missing not found", ExceptionThrower.throwException(reply).Message);
        }

        [Fact]
        public void EachFailureKeepsItsExceptionType()
        {
            // A missing method name, a missing field, a missing file and DivRem by zero each keep
            // their own exception type. An unknown type name is reported as
            // InvalidOperationException in item 2.
            Assert.IsType<ArgumentException>(Thrown(Cmd(CommandType.InvokeStaticMethod, MathType)));
            Assert.IsType<ArgumentException>(Thrown(Cmd(CommandType.GetStaticField, MathType, "Missing")));
            Assert.IsType<FileNotFoundException>(Thrown(Cmd(CommandType.LoadLibrary, "/missing/Missing.dll")));
            Assert.IsType<DivideByZeroException>(Thrown(Cmd(CommandType.InvokeStaticMethod, MathType, "DivRem", 1, 0)));
            Assert.Equal("System.InvalidOperationException", Send(Cmd(CommandType.GetType, "Missing.Type")).Payload[2]);
        }

        private static Exception Thrown(Command command)
        {
            return ExceptionThrower.throwException(Send(command));
        }

        [Fact]
        public void RuntimeInfoAnswersTheCodeOfARouteThatRunsItsCommand()
        {
            // RuntimeInfo answers a string code for a route that holds the nested command.
            var code = (string) Value(Send(Cmd(CommandType.RuntimeInfo, Cmd(CommandType.InvokeStaticMethod, MathType, "Max"))));

            var route = OptimizedRouteGenerator.GetOptimization(code);
            // The payload 3, 7 is appended to the routed "Max" call, giving Max(3, 7) = 7. Method
            // keeps its reply for ReadResponse, so Call can read it.
            var reply = Call(route.Method, new CommandEncoder().Encode(Cmd(CommandType.Value, 3, 7)));
            Assert.Equal(7, Value(new CommandDecoder(reply).Decode()));
        }
    }
}
