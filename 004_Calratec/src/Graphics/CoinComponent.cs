/*
 * Stores a coin's integer value as a component.
 */
namespace Calratec.Graphics;

public struct CoinComponent
{
    public int Value;
}
