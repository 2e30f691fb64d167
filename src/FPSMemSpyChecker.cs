/*
 * The spy records' frame rate and memory checker (FPSMemSpyDataBase reads it): the same
 * measures as FPSMemChecker.
 */
public class FPSMemSpyChecker : FPSMemChecker
{
}
