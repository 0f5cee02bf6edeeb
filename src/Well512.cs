/// <summary>
/// The WELL512 pseudo-random generator (Panneton, L'Ecuyer and Matsumoto), in Lomont's form: 16
/// words of state, the same sequence for the same seed on every machine. The state is filled from
/// the seed with the Mersenne Twister initialisation (s[i] = 1812433253 * (s[i-1] ^ (s[i-1] >> 30))
/// + i), so the server can draw the same numbers from the same dungeon key.
/// </summary>
public class Well512
{
    private const int StateSize = 16;

    private readonly uint[] state = new uint[StateSize];
    private uint index;

    public Well512(uint seed)
    {
        state[0] = seed;
        for (uint i = 1; i < StateSize; i++)
        {
            uint previous = state[i - 1];
            state[i] = unchecked(1812433253u * (previous ^ (previous >> 30)) + i);
        }
        index = 0;
    }

    public Well512(int seed) : this(unchecked((uint)seed))
    {
    }

    /// <summary>
    /// The next 32-bit number of the sequence.
    /// </summary>
    public uint Next()
    {
        unchecked
        {
            uint a = state[index];
            uint c = state[(index + 13) & 15];
            uint b = a ^ c ^ (a << 16) ^ (c << 15);
            c = state[(index + 9) & 15];
            c ^= c >> 11;
            a = state[index] = b ^ c;
            uint d = a ^ ((a << 5) & 0xDA442D24u);
            index = (index + 15) & 15;
            a = state[index];
            state[index] = a ^ b ^ d ^ (a << 2) ^ (b << 18) ^ (c << 28);
            return state[index];
        }
    }

    /// <summary>
    /// The next number from minValue up to, not including, maxValue (minValue when the range is
    /// empty).
    /// </summary>
    public long Next(int minValue, int maxValue)
    {
        if (maxValue <= minValue)
            return minValue;

        uint range = (uint)((long)maxValue - minValue);
        return minValue + (long)(Next() % range);
    }
}
