/// <summary>
/// Generatorが生成するオブジェクト。セーブ用の文字列を出し入れする
/// </summary>
public interface IGenerateObject
{
	string GetDataObject();
	void SetDataObject(string obj);
}
