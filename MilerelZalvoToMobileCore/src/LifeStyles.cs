/*
 * Two lifetime options: a new instance per use, or one shared instance.
 */
namespace Milerel.ZalvoTo.Mobile.Core
{
	public enum LifeStyles
	{
		Transient,
		Singleton
	}
}
