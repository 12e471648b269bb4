/*
 * On Awake, rolls once against probability and, on success, marks the object special. It adds
 * material through ApplyMaterial and attaches a particle instance. When an Order is present, it
 * also gives the order specialAmount points, the isSpecial flag, a realtime reflection probe and a
 * bonusLight child at lightOffset.
 */
using UnityEngine;

public class RandomSpecialness : MonoBehaviour
{

    [SerializeField] private float probability;
    [SerializeField] private Material material;
    [SerializeField] private GameObject specialParticles;
    [SerializeField] private int specialAmount = 10;
    [SerializeField] private GameObject bonusLight;
    [SerializeField] private Vector3 lightOffset;



    private void Awake()
    {
        // Both ends of the range are inclusive and the test uses <=, so a probability of 1 always
        // succeeds.
        if (Random.Range(0f, 1f) <= probability )
        {
            if (material)
            {
                
                GameObject go = gameObject.GetComponentInChildren<MeshRenderer>().gameObject;
                ApplyMaterial.Instance.AddMaterial(go, material);  
            }

            if (specialParticles)
            {
                GameObject ps = Instantiate(specialParticles, this.transform.position, Quaternion.identity);
                ps.transform.parent = gameObject.transform;
            }
            

            Order order = gameObject.GetComponent<Order>();
            if (order)
            {
                MakeOrderSpecial(order);
            }
        }
    }

    void MakeOrderSpecial(Order order)
    {
        // Points are replaced, not added; OrderCollector later scales them by goldenOrderModifier,
        // so 10 points with a modifier of 1.5 score 15.
        order.points = specialAmount;
        order.isSpecial = true;

        ReflectionProbe reflectionProbe = order.gameObject.AddComponent<ReflectionProbe>();

        reflectionProbe.mode = UnityEngine.Rendering.ReflectionProbeMode.Realtime;
        // The probe renders again every frame, so its reflections follow the order as it spins and
        // moves.
        reflectionProbe.refreshMode = UnityEngine.Rendering.ReflectionProbeRefreshMode.EveryFrame;


        GameObject go = Instantiate(bonusLight);
        go.transform.parent = transform;
        go.transform.localPosition = lightOffset;
    }

    
}
