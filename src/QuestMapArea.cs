/*
 * Holds one quest's set of grid indices and its ordered steps, with 1-based step numbers kept
 * equal to list position plus one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class QuestMapArea
{
    public List<int> gridsIndex;
    public List<QuestMapStep> steps;
    public string questID;
    
    public QuestMapArea(string questId)
    {
        questID = questId;
        gridsIndex = new List<int>();
        steps = new List<QuestMapStep>();
    }

    public QuestMapStep this[int index]
    {
        get
        {
            return steps[index];
        }
    }

    public void AddGrids(int index)
    {
        if(!gridsIndex.Contains(index))
            gridsIndex.Add(index);
    }

    public void RemoveGrids(int index)
    {
        gridsIndex.Remove(index);
    }
    
    public void AddQuestStep()
    {
        // Step numbers are 1-based, so the first step added gets 1.
        QuestMapStep step = new QuestMapStep(steps.Count+1);
        steps.Add(step);
    }

    public void RemoveQuestStep(QuestMapStep step)
    {
        // Relies on stepIndex equalling position plus one. Removing step 2 of 1, 2, 3 removes
        // position 1, and the old step 3 is renumbered to 2.
        int index = step.stepIndex - 1;
        steps.RemoveAt(index);
        for (int i = index; i < steps.Count; i++)
        {
            steps[i].stepIndex--;
        }
    }

    public void ChangeQuestID()
    {
        
    }
}
