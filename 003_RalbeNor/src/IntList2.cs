/*
 * Collects ints in a growable array that starts with 16 slots and doubles when full; ToArray
 * copies out only the filled part.
 */
using System;

internal class IntList2 {
    private int[] m_buffer;
    private int m_count;
    public int Count { get { return m_count; } }
    public int this[int index] { get { return m_buffer[index]; } }

    public IntList2() {
        m_buffer = new int[16];
    }

    public int Add(int item) {
        // Grow buffer if necessary
        if (m_count == m_buffer.Length) {
            var newBuffer = new int[m_count * 2];
            Array.Copy(m_buffer, 0, newBuffer, 0, m_count);
            m_buffer = newBuffer;
        }
        m_buffer[m_count] = item;
        // Returns the slot just written and then advances the count, so the first Add returns 0.
        return m_count++;
    }

    public int[] ToArray() {
        var items = new int[m_count];
        Array.Copy(m_buffer, 0, items, 0, m_count);
        return items;
    }
}
