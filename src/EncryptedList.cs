/*
 * Keeps a growable list whose backing array holds each element only as returned by an encrypt
 * delegate keyed by an integer password; every read goes back through the matching decrypt
 * delegate. When either delegate is omitted, IdentityEncryption is used, so values are stored as
 * given. Add, Insert and RemoveAt work directly on the array and double it through ResizeData when
 * it is full. The element count is kept in a field that is written and read only through
 * TelralixEncrypter. The generic and non-generic interface members all reach the same array and
 * indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class EncryptedList <T> 
    : IEnumerable, ICollection, IList, IEnumerable<T>, ICollection<T>, IList<T>
{
    /// <summary>
    /// Walks the list by index, starting before the first element; Current reads through the list's
    /// indexer, so it returns the value decrypted at that moment.
    /// </summary>
    private class EncryptedListEnumerator<U> : IEnumerator<U>
    {
        private EncryptedList<U> list;
        private int position = -1;
        public EncryptedListEnumerator(EncryptedList<U> list)
        {
            this.list = list;
        }

		#region IEnumerator implementation
		public bool MoveNext()
		{
		    // Advances only while the next index is below Count; on an empty list the first call
		    // returns false.
		    if (position + 1 < list.Count)
		    {
			    position++;
                return true;
            }
		    return false;
		}
		public void Reset()
		{
		    position = -1;
		}
		U IEnumerator<U>.Current
		{
		    get { return list[position]; }
		}
		public object Current
		{
		    get { return list[position]; }
		}
        #endregion
        #region IDisposable implementation
        public void Dispose()
        {
        }
        #endregion
    }

    /// <summary>
    /// Holds Count as produced by TelralixEncrypter; read and write it only through the Count
    /// property.
    /// </summary>
    private int count;
    private int password;
    private TelralixEncrypter.EncryptionDelegate<T> encrypt = null;
    private TelralixEncrypter.EncryptionDelegate<T> decrypt = null;

    /// <summary>
    /// Supplies the fixed default password 2344 and forwards to the password constructor.
    /// </summary>
    public EncryptedList(TelralixEncrypter.EncryptionDelegate<T> encrypt = null, TelralixEncrypter.EncryptionDelegate<T> decrypt = null) 
        : this(2344, encrypt, decrypt)
    {
    }

    private T[] data = new T[4];
    public EncryptedList(int password, TelralixEncrypter.EncryptionDelegate<T> encrypt = null, TelralixEncrypter.EncryptionDelegate<T> decrypt = null)
    {
        this.password = password;
        this.encrypt = encrypt ?? IdentityEncryption;
        this.decrypt = decrypt ?? IdentityEncryption;
        // Goes through the Count setter so the field holds TelralixEncrypter's value for zero, not
        // a raw 0.
        Count = 0;
    }

    public EncryptedList(IEnumerable<T> collection, TelralixEncrypter.EncryptionDelegate<T> encrypt = null, TelralixEncrypter.EncryptionDelegate<T> decrypt = null)
        :this(collection, 2344, encrypt, decrypt)
    {
    }

    public EncryptedList(IEnumerable<T> collection, int password, TelralixEncrypter.EncryptionDelegate<T> encrypt = null, TelralixEncrypter.EncryptionDelegate<T> decrypt = null)
    {
        this.password = password;
        this.encrypt = encrypt ?? IdentityEncryption;
        this.decrypt = decrypt ?? IdentityEncryption;
        Count = 0;
        AddRange(collection);
    }

#region IList explicit implements
	object IList.this[int index]
    {
        get
        {
            return decrypt(data[index], password);
        }
        set
        {
            data[index] = encrypt((T)value, password);
        }
    }
    /// <summary>
    /// Mirrors Add(T) but also returns the new element's index; the cast throws for an item not
    /// convertible to T.
    /// </summary>
    int IList.Add(object item)
    {
        if (Count >= data.Length)
        {
            // Math.Max keeps growth positive after Capacity was set to 0: a zero-length array
            // grows to 1, then 2, 4, and so on.
            ResizeData(Math.Max(1, 2 * data.Length));
        }
        data[Count++] = encrypt((T)item, password);
        return Count - 1;
    }
    bool IList.Contains(object item)
    {
        return Contains((T)item);
    }
    int IList.IndexOf(object item)
    {
        return IndexOf((T)item);
    }
    void IList.Insert(int index, object item)
    {
        Insert(index, (T)item);
    }
    void IList.Remove(object item)
    {
        Remove((T)item);
    }
#endregion
#region IEnumerable implementation
	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
	    return new EncryptedListEnumerator<T>(this);
	}
	public IEnumerator GetEnumerator()
	{
	    return new EncryptedListEnumerator<T>(this);
	}
#endregion
#region ICollection implementation
	public int Count
	{
		// Decodes the stored count on every read, so loops testing i < Count call
		// TelralixEncrypter once per iteration.
		get { return TelralixEncrypter.Decrypt(count, "list_size"); }
	    private set
	    {
            count = TelralixEncrypter.Encrypt(value, "list_size");
	    }
	}
	public bool IsSynchronized
	{
		get { return false; }
	}
	public void CopyTo(Array array, int index)
	{
        for (int i = 0; i < Count; i++) {
            array.SetValue(this[i], index + i);
        }
	}
	public object SyncRoot
	{
		get { return null; }
	}
#endregion
#region IList implementation
	public bool IsFixedSize
	{
		get { return false; }
	}
	public bool IsReadOnly
	{
		get { return false; }
	}
	public void Add(T item)
	{
        // The fifth Add on a new list grows the array from 4 to 8 slots before writing index 4.
        if (Count >= data.Length) {
            ResizeData(Math.Max(1, 2 * data.Length));
        }
        // Writes the encrypted value at the old Count; the postfix increment then stores Count
        // plus one.
        data[Count++] = encrypt(item, password);
	}
	public void Clear()
	{
        // Resets the count and zeroes the slots, but the array keeps its length.
        Count = 0;
        System.Array.Clear(data, 0, data.Length);
	}
	public bool Contains(T item)
	{
        for (int i = 0; i < Count; i++) {
            T el = decrypt(data[i], password);
            // Compares decrypted values; two nulls are equal, otherwise item.Equals decides, so a
            // null item matches only a null element.
            if ((item == null && el == null) || (item != null && item.Equals(el))) {
                return true;
            }
        }
        return false;
	}
	public void CopyTo(T[] array, int index)
	{
        for (int i = 0; i < Count; i++) {
            array.SetValue(this[i], index + i);
        }
	}
	public bool Remove(T item)
	{
        int pos = IndexOf(item);
        if (pos != -1) {
            RemoveAt(pos);
            return true;
        }
        return false;
	}
	public T this[int index]
	{
        get
        {
            return decrypt(data[index], password);
        }
        set
        {
            data[index] = encrypt(value, password);
        }
	}
	public int IndexOf(T item)
	{
        for (int i = 0; i < Count; i++) {
            T el = decrypt(data[i], password);
            if ((item == null && el == null) || (item != null && item.Equals(el))) {
                return i;
            }
        }
        return -1;
	}
	public void Insert(int index, T item)
	{
        // Grows before shifting so that slot Count exists for the last element to move into.
        if (data.Length <= Count) {
            ResizeData(Math.Max(1, 2 * data.Length));
        }
        // Shifts stored values right without decrypting them: with Count 3 and index 1, slot 3
        // takes slot 2, then slot 2 takes slot 1.
        for (int i = Count; i > index; i--) {
            data[i] = data[i-1];
        }
        data[index] = encrypt(item, password);
        Count += 1;
	}
	public void RemoveAt(int index)
	{
        // Shifts later values one slot left over the removed one: with Count 3 and index 0, slots
        // 0 and 1 take slots 1 and 2.
        for (int i = index; i < Count - 1; i++) {
            data[i] = data[i + 1];
        }
        // Clears the duplicated last slot while Count still points past it.
        System.Array.Clear(data, Count - 1, 1);
	    Count -= 1;
	}
#endregion
#region List implementation
	public int Capacity
	{
        get { return data.Length; }
        set
        {
            // Refusing values below Count means ResizeData never drops stored elements.
            if (value < Count)
            {
                throw new ArgumentOutOfRangeException("Capacity cannot be less then count");
            }
            ResizeData(value);
        }
    }
    public void AddRange(IEnumerable<T> collection)
    {
        foreach (var el in collection) {
            Add(el);
        }
    }
#endregion
    public EncryptedList<T> GetRange(int index, int count)
    {
        // Uses this list's password and delegates, so each value is decrypted here and
        // re-encrypted into the result.
        var output = new EncryptedList<T>(password, encrypt, decrypt);
        // Sizes the result up front so the Adds below need no growth.
        output.Capacity = count;
        for (int i = 0; i < count; ++i)
        {
            output.Add(this[index + i]);
        }
        return output;
    }

    static T IdentityEncryption(T value, int password)
    {
        return value;
    }

    /// <summary>
    /// Copies at most Count slots that fit into the new array; values are copied as stored, still
    /// encrypted.
    /// </summary>
    private void ResizeData(int capacity) {
        var oldData = data;
        data = new T[capacity];
        for (int i = 0; i < Count && i < capacity && i < oldData.Length; i++)
        {
            data[i] = oldData[i];
        }
    }
}
