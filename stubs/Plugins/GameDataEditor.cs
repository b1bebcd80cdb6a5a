// Stand-in for the Game Data Editor plug-in: the scripts only have `using GameDataEditor;`
// (AllViewToken.cs) and use none of its types.
// An empty namespace declaration is not written to the assembly, so `using GameDataEditor;` in
// another assembly would not compile; the internal class below only makes the namespace exist.

namespace GameDataEditor {
	internal class NamespacePlaceholder {
	}
}
