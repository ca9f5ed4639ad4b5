/*
 * Simulates an object falling under gravity against quadratic air drag, stores acceleration, speed
 * and altitude over time as curves, then builds an output curve from them. Generate must be called
 * to run the simulation; it then binary-searches the altitude curve for the times at which evenly
 * spaced altitudes are reached. Search and GetValue read altitudeCurve, so they depend on Simulate
 * having filled it first.
 */
using UnityEngine;

public class CurveGeneratorScript : MonoBehaviour
{
    [Header("Output")]
    public AnimationCurve output;


    [Header("Intermediate Curves")]
    public AnimationCurve accelarationCurve;
    public AnimationCurve speedCurve;
    public AnimationCurve altitudeCurve;

    float speed;
    float accelaration;
    float altitude;
    
    public int keyAmount = 10;

    /// <summary>
    /// Tolerance for the binary search: a time is accepted once its altitude is within this of the
    /// target.
    /// </summary>
    private float E = 0.001f;

    [Header("Parameters")]
    public float mass = 0.1f;
    public float gravity = 9.81f;
    public float rho = 50f;
    public float coefficient = 0.5f;
    public float radius = 10f;
    public float scale_factor = 100f;
    public float timestep = 0.1f;

    public float totalTime = 2f;
    void Simulate()
    {
        accelarationCurve = new AnimationCurve();
        speedCurve = new AnimationCurve();
        altitudeCurve = new AnimationCurve();
        speed = 0;
        accelaration = 0;
        altitude = 0;

        // Dividing by 10000 turns the radius into a much smaller area, e.g. radius 10 gives about
        // 0.0314.
        float area = Mathf.PI * radius * radius / 10000;
        
        // Runs about totalTime / timestep steps, e.g. 2 / 0.1 gives about 20 keys at times 0, 0.1,
        // 0.2 and so on.
        for (int k = 0; k < totalTime / timestep; k++) 
        {
            // Net force is weight minus drag (0.5 * rho * coefficient * area * speed squared), so
            // acceleration falls as speed grows.
            float airResistance = mass * gravity;
            
            airResistance += -0.5f * rho * coefficient * area * speed * speed;
         
            // Distance uses the speed and acceleration from before this step, so at k = 0 it is 0
            // and the first altitude key is 0.
            float distance = speed * timestep + (0.5f) * accelaration * timestep * timestep;

            altitude += distance * scale_factor;
            
            float newAccelaration = airResistance / mass;
            // Averaging the old and new acceleration gives a trapezoid step, e.g. the first step
            // gives (9.81 + 0) / 2 * 0.1, about 0.49.
            float averageAccelaration = 0.5f * (newAccelaration + accelaration);

            speed += averageAccelaration * timestep;
            accelaration = newAccelaration;

            speedCurve.AddKey(k * timestep, speed);
            accelarationCurve.AddKey(k * timestep, accelaration);
            altitudeCurve.AddKey(k * timestep, altitude);
        }
    }

    public void Generate()
    {
        Simulate();

        output = new AnimationCurve();
        output.AddKey(0, 0);

        // Each key's value is i / 4, so with keyAmount 10 the targets are 0.25, 0.5 up to 2.5.
        // Each key's time is when the simulated altitude reaches that value.
        for (int i = 1; i <= keyAmount; i++)
        {
            output.AddKey(StartSearch(i/4.0f), i/4.0f);
        }
    }

    float StartSearch(float y)
    {
        return Search(0, totalTime, y);
    }

    /// <summary>
    /// Halves [left, right] each call. It assumes altitude rises with time: if the midpoint is at
    /// or above the target it searches left, otherwise right.
    /// </summary>
    float Search(float left, float right, float y)
    {
        float mid = (right + left) / 2;
        float val = GetValue(mid);
        if (Mathf.Abs(val - y) <= E)
        {
            Debug.Log(mid + " " + y);
            return mid;
        }
        if (val >= y)
        {
            return Search(left, mid, y);
        }
        else
        {
            return Search(mid, right, y);
        }
    }

    float GetValue(float x)
    {
        return altitudeCurve.Evaluate(x);
    }
}
