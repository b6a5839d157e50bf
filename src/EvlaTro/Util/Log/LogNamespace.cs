namespace EvlaTro.Util.Log
{
}
