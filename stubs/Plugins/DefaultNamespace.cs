// Stand-in for the namespace DefaultNamespace: the scripts only have `using DefaultNamespace;`
// (CheckShopNode.cs, CheckSummonNode.cs, CheckValNode.cs, CheckValSkillNode1.cs) and use none of its
// types; it was most likely the IDE's default namespace rather than a plug-in.
// An empty namespace declaration is not written to the assembly, so `using DefaultNamespace;` in
// another assembly would not compile; the internal class below only makes the namespace exist.

namespace DefaultNamespace {
	internal class NamespacePlaceholder {
	}
}
