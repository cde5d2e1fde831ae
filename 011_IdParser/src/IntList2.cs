using System;

internal class IntList2
{

    #region Fields

    int[] _items;

    int _count;

    #endregion



    #region Properties

    /// <summary>
    /// Возвращает количество элементов, содержащихся в IntList2.
    /// </summary>
    public int Count
    {
        get
        {
            return _count;
        }
    }

    /// <summary>
    /// Получает целочисленный элемент, расположенный в определенном индексе.
    /// </summary>
    /// <param name="index">Индекс получаемого элемента.</param>
    /// <returns>Целое число.</returns>
    public int this[int index]
    {
        get
        {
            // Bounds are checked against capacity, not _count.
            return _items[index];
        }
    }

    #endregion



    #region Constructor

    /// <summary>
    /// Инициализирует новый экземпляр класса IntList2.
    /// </summary>
    public IntList2()
    {
        _items = new int[16];
    }

    #endregion



    #region Methods

    /// <summary>
    /// Добавляет новый элемент в конец IntList2.
    /// </summary>
    /// <returns>Индекс добавленного элемента.</returns>
    public int Add(int n)
    {
        // Capacity doubles when full, so sixteen grows to 32, then 64. The start capacity of 16
        // keeps the doubled size above zero.
        if (_count == _items.Length)
        {
            int[] newItems = new int[_count * 2];
            Array.Copy(_items, 0, newItems, 0, _count);

            _items = newItems;
        }

        _items[_count] = n;
        // Returns the index before incrementing, so the first item added gets 0.
        return _count++;
    }

    /// <summary>
    /// Возвращает массив целых чисел, хранящихся в IntList2.
    /// </summary>
    /// <returns>Массив, который содержит элементы IntList2.</returns>
    public int[] ToArray()
    {
        int[] res = new int[_count];
        // Copies only the first _count slots, so spare capacity never reaches the caller and an
        // empty list gives a zero-length array.
        Array.Copy(_items, 0, res, 0, _count);

        return res;
    }

    #endregion

}
