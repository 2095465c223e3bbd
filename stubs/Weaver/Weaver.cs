// Stand-in for Mirror's weaver: what it does to [Command] and [TargetRpc] methods, for one process.
#:package Mono.Cecil@0.11.6
using System.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

using var module = ModuleDefinition.ReadModule(args[0], new ReaderParameters { ReadWrite = true });
FieldReference Field(string type, string name) => module.GetType("Mirror." + type).Fields.Single(f => f.Name == name);
foreach (MethodDefinition m in module.Types.SelectMany(t => t.Methods).Where(m => m.HasBody && m.HasParameters))
{
    bool Is(string attribute, ParameterDefinition p, string type) => m.CustomAttributes.Any(a => a.AttributeType.Name == attribute) && p.ParameterType.Name == type;
    ILProcessor il = m.Body.GetILProcessor();
    Instruction start = m.Body.Instructions[0];
    ParameterDefinition first = m.Parameters[0], last = m.Parameters[^1];
    // Calls stay in-process: a null connection is filled from the object's connectionToClient, and
    // a TargetRpc to a remote client is dropped.
    Instruction[] code = Is("CommandAttribute", last, "NetworkConnectionToClient") // no connection passed: the sender
        ? [il.Create(OpCodes.Ldarg, last), il.Create(OpCodes.Brtrue, start), il.Create(OpCodes.Ldarg_0), il.Create(OpCodes.Ldfld, Field("NetworkBehaviour", "connectionToClient")), il.Create(OpCodes.Starg, last)]
        : Is("TargetRpcAttribute", first, "NetworkConnection") // on the host's own client alone
        ? [il.Create(OpCodes.Ldarg, first), il.Create(OpCodes.Ldsfld, Field("NetworkServer", "localConnection")), il.Create(OpCodes.Beq, start), il.Create(OpCodes.Ret)] : [];
    foreach (Instruction i in code) il.InsertBefore(start, i);
}
module.Write();
