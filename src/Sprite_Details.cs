/// <summary>
/// One picture file of a game step (none is downloaded separately: pictures come in the packs).
/// </summary>
public class Sprite_Details
{
}
