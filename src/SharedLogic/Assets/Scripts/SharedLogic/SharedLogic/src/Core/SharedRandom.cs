using System;

namespace SharedLogic.SharedLogic.src.Core
{
  // A random sequence given by its seed: the values from a step on are the same on every machine,
  // so the client and the server roll the same drops.
  public class SharedRandom : Random
  {
    private const ulong Gamma = 0x9E3779B97F4A7C15UL;
    private ulong _state;

    public SharedRandom(int seed)
      : this(seed, 0UL)
    {
    }

    public SharedRandom(int seed, ulong step)
      : base(seed)
    {
      this.Seed = seed;
      // The seed is read as unsigned 32 bits, so -1 gives 4294967295. Each step adds one Gamma,
      // the same as one Sample call.
      this._state = (uint) seed + step * SharedRandom.Gamma;
    }

    public int Seed { get; private set; }

    protected override double Sample()
    {
      this._state += SharedRandom.Gamma;
      ulong z = this._state;
      z = (z ^ z >> 30) * 0xBF58476D1CE4E5B9UL;
      z = (z ^ z >> 27) * 0x94D049BB133111EBUL;
      z ^= z >> 31;
      // The top 53 bits times 2^-53 give a double in [0, 1).
      return (z >> 11) * (1.0 / 9007199254740992.0);
    }
  }
}
