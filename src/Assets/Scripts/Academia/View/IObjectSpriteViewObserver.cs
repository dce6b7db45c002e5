namespace Game
{
public interface IObjectSpriteViewObserver
{
	void OnFinishInit();

	void BeforeRecycle();

	void AfterRecycle();
}
}
