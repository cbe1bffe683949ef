///選択記録のためのクラス。連続で作成すると以降は削除されて新規が作成される。
public class UndoStack<T>
{
  //データ記録用
  private T[] itsStack;
  //記録可能数
  private int itsSize;
  //記録ポイントとデータの有効範囲
  private int itsCurrentPoint;
  /// <summary>
  /// Marks the last valid record; entries after it stay in the array but can no longer be reached.
  /// </summary>
  private int itsEndPoint;
  //コンストラクタ
  public UndoStack(int theSize)
  {
    itsSize=theSize;//index0～itsSize-1
    itsStack=new T[itsSize];
    itsCurrentPoint=-1;//記録無し
    itsEndPoint=-1;//記録無し
  }
  public void AddNextData(T theData)
  {
    //データは1つ先に記録し以降のデータは無視。
    if(itsCurrentPoint<(itsSize-1))
    {
      itsCurrentPoint++;
    }
    // When full, the index stays at itsSize-1 and the new data overwrites the last slot; with size
    // 3 and four adds, the slots hold the first, second and fourth.
    itsStack[itsCurrentPoint]=theData;
    // Moving the end to the current point drops any records that were ahead of it after
    // MoveToPrev.
    itsEndPoint=itsCurrentPoint;
  }
  //選択点のデータ読み込み
  public T GetCurrentData()
  {
    return itsStack[itsCurrentPoint];
  }
  //以下は注目点移動の関数。
  public void MoveToTop()
  {
    itsCurrentPoint=0;
  }
  public void MoveToPrev()
  {
    if(itsCurrentPoint>0)
    {
      itsCurrentPoint--;
    }
  }
  public void MoveToNext()
  {
    if(itsCurrentPoint<itsEndPoint)
    {
      itsCurrentPoint++;
    }
  }
  public void MoveToEnd()
  {
    itsCurrentPoint=itsEndPoint;
  }
  public void ResetStack()
  {
    itsCurrentPoint=-1;
    itsEndPoint=-1;
  }
  ///先頭と終端の判断用変数。true==先頭or終端
  public System.ValueTuple<bool,bool> GetTopEnd()
  {
    bool theIsTop=(itsCurrentPoint==0);
    bool theIsEnd=(itsCurrentPoint==itsEndPoint);
    return (theIsTop,theIsEnd);
  }
}
