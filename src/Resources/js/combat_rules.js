// The rules of the combat module: a unit's stats (level growth and passive skills), the damage of a
// strike, the strikes of one attack, heals, experience and the AI's choice of move and target.
var map = require('combat_map');

var SKILL_WEAPON = 1, SKILL_ULT = 2, SKILL_STUNT = 3, SKILL_PASSIVE = 4;
var ATTACK_MAGIC = 2;
var TEAM_OBSTRUCT = 3;
var FOLLOW_SPEED = 5;           // a unit this much faster than its foe strikes twice
var CRITICAL_PERCENT = 150;     // CombatConstant.CRITICAL_DAMAGE_PERCENT
var STATS = [['hp', 'hpGrow', 'hp'], ['dmg', 'atkGrow', 'atk'], ['speed', 'spdGrow', 'spd'],
    ['defPhy', 'defGrow', 'def'], ['defMag', 'resGrow', 'res']];

// The data tables given by CombatUtil.setCsv (null until then).
var tables = null;

function setTables(value) {
    tables = value;
}

function getTables() {
    return tables;
}

// A skill's skillParams as an object: "" or bad text gives {}.
function params(skill) {
    try {
        return (skill && map.parse(skill.skillParams)) || {};
    } catch (e) {
        return {};
    }
}

function skillType(skill) {
    return skill.type !== undefined ? skill.type : skill.skillType;
}

function findSkill(skills, type) {
    for (var i = 0; i < skills.length; i++) {
        if (skillType(skills[i]) === type) {
            return skills[i];
        }
    }
    return null;
}

// The points a stat gains by `level`: the table role_attribute_grow keyed
// "character-growPoint-star" lists the levels at which the stat gains one point.
function growth(figure, level) {
    var out = {hp: 0, dmg: 0, speed: 0, defPhy: 0, defMag: 0};
    if (!tables || !tables.attributeGrow) {
        return out;
    }
    for (var i = 0; i < STATS.length; i++) {
        var levels = tables.attributeGrow[figure.character + '-' + figure[STATS[i][1]] + '-' + figure.star] || [];
        for (var j = 0; j < levels.length; j++) {
            if (levels[j] <= level) {
                out[STATS[i][0]]++;
            }
        }
    }
    return out;
}

// The stats of a figure at its level with its passive skills: {hp, dmg, speed, defPhy, defMag}.
function stats(figure, skills) {
    var grown = growth(figure, figure.level);
    var out = {};
    for (var i = 0; i < STATS.length; i++) {
        out[STATS[i][0]] = (figure[STATS[i][0]] || 0) + grown[STATS[i][0]];
    }
    for (i = 0; i < skills.length; i++) {
        if (skillType(skills[i]) >= SKILL_PASSIVE) {
            for (var j = 0; j < STATS.length; j++) {
                out[STATS[j][0]] += skills[i][STATS[j][2]] || 0;
            }
        }
    }
    return out;
}

// A combat role from a CombatInitRole of the team.
function makeRole(init, team, teamId) {
    var r = {}, name;
    for (name in init) {
        if (init.hasOwnProperty(name)) {
            r[name] = init[name];
        }
    }
    r.team = team;
    r.teamId = teamId;
    r.skills = init.skills || [];
    r.weapon = findSkill(r.skills, SKILL_WEAPON) ||
        {id: 0, type: 100, power: 0, range: init.attackRange || 1, skillParams: '', script: ''};
    r.ult = findSkill(r.skills, SKILL_ULT);
    r.stunt = findSkill(r.skills, SKILL_STUNT);
    r.range1 = r.weapon.range || init.attackRange || 1;
    r.range2 = r.stunt ? r.stunt.range : 0;
    var s = stats(init, r.skills);
    var wounded = init.hp < init.maxHp;
    r.maxHp = s.hp;
    r.hp = wounded ? Math.min(init.hp, s.hp) : s.hp;
    r.dmg = s.dmg;
    r.speed = s.speed;
    r.defPhy = s.defPhy;
    r.defMag = s.defMag;
    var maxCd = r.ult ? r.ult.cd : 0;
    r.cd = (init.backToBack || init.cd > 0) ? Math.min(init.cd || 0, maxCd) : maxCd;
    r.exp = init.exp || 0;
    r.sp = init.sp || 0;
    r.gainExp = 0;
    r.gainSp = 0;
    r.acted = false;
    r.killBy = '';
    r.startX = init.x;
    r.startY = init.y;
    return r;
}

// A barrier of the map (block type 4) as a role of the obstruct team.
function makeBarrier(block) {
    return makeRole({id: '99999999-' + block.x + '-' + block.y, prototypeId: 0, roleType: 4, level: 0,
        hp: block.hp, maxHp: block.hp, x: block.x, y: block.y, move: 0, skills: []}, TEAM_OBSTRUCT, 0);
}

function canStrike(striker, taker) {
    return striker.team !== TEAM_OBSTRUCT && striker.hp > 0 && taker.hp > 0 &&
        striker.range1 > 0 && map.distance(striker, taker) === striker.range1;
}

// The damage of one strike. The attack is dmg + the weapon's power (and, for the ultimate, its
// power, times its "atk"), less the foe's defPhy or defMag by the attack type; a weapon's "dmg"
// is a percentage (only against fliers for a "Fly" weapon); the ultimate's "hpToDmg" adds that
// percentage of the HP the striker has lost; a roll under (speed difference)% is a critical hit.
function strikeDamage(striker, taker, isUlt, roll) {
    var weapon = striker.weapon, wp = params(weapon), up = isUlt ? params(striker.ult) : {};
    var attack = striker.dmg + (weapon.power || 0);
    if (isUlt) {
        attack += striker.ult.power || 0;
        if (up.atk) {
            attack = Math.floor(attack * up.atk);
        }
    }
    var defense = striker.attackType === ATTACK_MAGIC ? taker.defMag : taker.defPhy;
    var damage = Math.max(0, attack - (defense || 0));
    if (wp.dmg && (String(weapon.script).indexOf('Fly') < 0 || taker.armType === map.ARM_FLY)) {
        damage = Math.floor(damage * wp.dmg / 100);
    }
    if (up.dmg) {
        damage = Math.floor(damage * up.dmg / 100);
    }
    if (up.hpToDmg) {
        damage += Math.floor((striker.maxHp - striker.hp) * up.hpToDmg / 100);
    }
    if (roll * 100 < striker.speed - taker.speed) {
        damage = Math.floor(damage * CRITICAL_PERCENT / 100);
    }
    return damage;
}

// The strikes of an attack: the attacker, the counter (a foe whose weapon reaches back), then the
// follow-ups of a unit FOLLOW_SPEED faster; it stops at a death. The ultimate goes off on a strike
// made with cd 0 and sets cd back to its full count; any other strike counts cd down by one.
// Changes the roles' hp and cd; returns [{actor, taker, skillId, isUlt, damage, killed, beatback,
// follow}]. roll() gives the next random number.
function exchange(attacker, target, roll) {
    var counter = canStrike(target, attacker);
    var plan = [[attacker, target, false, false]];
    if (counter) {
        plan.push([target, attacker, true, false]);
    }
    if (attacker.speed >= target.speed + FOLLOW_SPEED) {
        plan.push([attacker, target, false, true]);
    }
    if (counter && target.speed >= attacker.speed + FOLLOW_SPEED) {
        plan.push([target, attacker, true, true]);
    }
    var out = [];
    for (var i = 0; i < plan.length && attacker.hp > 0 && target.hp > 0; i++) {
        var s = plan[i][0], t = plan[i][1];
        var isUlt = !!s.ult && s.cd === 0;
        var damage = strikeDamage(s, t, isUlt, roll());
        t.hp = Math.max(0, t.hp - damage);
        if (s.ult) {
            s.cd = isUlt ? s.ult.cd : Math.max(0, s.cd - 1);
        }
        out.push({actor: s, taker: t, skillId: isUlt ? s.ult.id : s.weapon.id, isUlt: isUlt, damage: damage,
            killed: t.hp === 0, beatback: plan[i][2], follow: plan[i][3]});
    }
    return out;
}

// The HP a support skill (type 3) gives back: its power and its "heal" parameter, else half the
// healer's dmg; never past the ally's maxHp.
function healAmount(healer, ally) {
    var skill = healer.stunt, amount = (skill.power || 0) + (params(skill).heal || 0);
    if (amount <= 0) {
        amount = Math.max(1, Math.floor(healer.dmg / 2));
    }
    return Math.max(0, Math.min(amount, ally.maxHp - ally.hp));
}

// A kill's experience and sp (table hero_level_exp by the victim's level), for heroes.
function gainKill(killer, victim, factors) {
    var row = tables && tables.heroLevelExp && tables.heroLevelExp[victim.level];
    if (!row || killer.roleType !== 2) {
        return;
    }
    killer.gainExp += Math.floor((row.gainExp || 0) * factors.exp);
    killer.gainSp += (row.gainSp || 0) * factors.sp;
}

// The experience step of a hero after a win (CombatActionSyncExpVo): gains, new level and exp,
// levels by table hero_exp_require (expRequire and gainSp of the next level, as ActorHero.nextExp reads it).
function expSync(role) {
    var needs = (tables && tables.heroExpRequires) || {};
    var level = role.level, exp = role.exp + role.gainExp, upSp = 0;
    while (needs[level + 1] && needs[level + 1].expRequire > 0 && exp >= needs[level + 1].expRequire) {
        level++;
        exp -= needs[level].expRequire;
        upSp += needs[level].gainSp || 0;
    }
    var before = growth(role, role.level), after = growth(role, level);
    return {type: 13, actorId: role.id, dmg: after.dmg - before.dmg, defPhy: after.defPhy - before.defPhy,
        defMag: after.defMag - before.defMag, speed: after.speed - before.speed, hp: after.hp - before.hp,
        sp: Math.floor(role.gainSp), upSp: upSp, level: level, exp: exp,
        nextExp: needs[level + 1] ? needs[level + 1].expRequire : 0, isUpLevel: level > role.level};
}

// The AI's choice for a unit: {stand, target} to attack the nearest foe it can reach this turn
// (the cheapest tile at its weapon's range, the first in row order among equals), else {stand}
// to come nearest, by walking distance, to the nearest foe. reached is the unit's reach().
function decide(grid, unit, foes, reached) {
    var i, j;
    foes = foes.slice().sort(function (a, b) {
        return (map.distance(unit, a) - map.distance(unit, b)) || (a.hp - b.hp);
    });
    for (i = 0; i < foes.length; i++) {
        var stand = null;
        for (j = 0; j < reached.stops.length; j++) {
            var s = reached.stops[j];
            if (map.distance(s, foes[i]) === unit.range1 && (!stand || s.cost < stand.cost)) {
                stand = s;
            }
        }
        if (stand) {
            return {stand: stand, target: foes[i]};
        }
    }
    var best = {x: unit.x, y: unit.y, cost: 0};
    if (!foes.length) {
        return {stand: best, target: null};
    }
    var walk = grid.reach(foes[0], Infinity, unit.armType, null).cost;
    var far = function (p) {
        var d = walk[map.key(p.x, p.y)];
        return d === undefined ? Infinity : d;
    };
    for (j = 0; j < reached.stops.length; j++) {
        var t = reached.stops[j];
        if (far(t) < far(best) || (far(t) === far(best) && t.cost < best.cost)) {
            best = t;
        }
    }
    return {stand: best, target: null};
}

exports.setTables = setTables;
exports.getTables = getTables;
exports.stats = stats;
exports.makeRole = makeRole;
exports.makeBarrier = makeBarrier;
exports.exchange = exchange;
exports.healAmount = healAmount;
exports.gainKill = gainKill;
exports.expSync = expSync;
exports.decide = decide;
exports.TEAM_OBSTRUCT = TEAM_OBSTRUCT;
