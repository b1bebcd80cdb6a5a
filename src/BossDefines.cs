/// <summary>
/// ボスの定数.
/// </summary>
namespace BossDefines
{
	public static class Define
	{
		/// <summary> 魂ボスが初めて出るステージ. </summary>
		public const int SP_BOSS_FIRST = 20;
		/// <summary> 魂ボスが出る間隔 (このステージ数の倍数で出る). </summary>
		public const int SP_BOSS_APPEAR = 10;
	}
}
