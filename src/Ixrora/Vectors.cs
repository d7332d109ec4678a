/*
 * Holds one named float buffer together with an integer cycle value, as plain get/set properties.
 */
using System;

namespace Ixrora
{
    public class Vectors
    {
        String _vectorName;
        public string vectorName { get { return _vectorName; } set { _vectorName = value; } }

        int _cycle;
        public int cycle { get { return _cycle; } set { _cycle = value; } }

        float[] _buffer_data;
        public float[] buffer_data { get { return _buffer_data; } set { _buffer_data = value; } }
    }
}
