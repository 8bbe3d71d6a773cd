// The combat module: the game's rules engine, loaded by CombatBridge (require('combat')). It defines
// the globals CombatManager (one battle: its calls take and return the JSON of CombatStepVO,
// AttackResultVO, CombatReport and UserOperation) and CombatUtil (the data tables and the heroes'
// stats). A battle runs in rounds: the attack team's phase (each living unit acts once: a move, or a
// move and an attack or support), then the defense team's, until one side wins, the round limit
// passes or the player surrenders. The only randomness is initData.randomNumberList, read in order,
// so that replaying the user operations from the init data gives the same battle.
var map = require('combat_map');
var rules = require('combat_rules');
var global = Function('return this')();

var LOGIC_VERSION = '1.0';
var DEFAULT_ROUND_LIMIT = 9;    // CombatConstant.DEFAULT_COMBAT_ROUND_LIMIT
var ATTACK = 1, DEFENSE = 2, OBSTRUCT = rules.TEAM_OBSTRUCT;
var WIN = 1, LOST = 2;
// Action types (CombatConstant.COMBAT_ACTION_*).
var A_START = 0, A_OVER = 1, A_NEW_ROUND = 2, A_NEXT_EXECUTOR = 4, A_SYNC = 5, A_SYNC_CD = 12;
var A_DEFENSE_ROUND = 21, A_RESURRECTION = 31, A_MOVE = 101, A_SKILL = 103;
var A_SCENE_OPEN = 500, A_SCENE_END = 501;
var E_DIE = 3, E_HP_DAMAGE = 10, E_HP_HEAL = 11;
// Decisions of a user operation (CombatConstant.COMBAT_DECISION_*).
var D_MOVE = 1, D_ATTACK = 2, D_TERMINATE = 20, D_END_ROUND = 30, D_SWAP = 50, D_RESURRECTION = 70;

function point(p) {
    return {x: p.x, y: p.y, type: 0};
}

function CombatManager() {
    this.init = null;
}

// Builds the battle from a CombatInitData object (initTeamAttack, initTeamDefense, initMap,
// randomNumberList, roundLimit, model, expFactor, spFactor).
CombatManager.prototype.setup = function (init) {
    var self = this, i;
    this.init = init;
    this.grid = new map.Grid(init.initMap);
    this.conditions = String(init.model || 'AllIn;AllKill').split(';').slice(1);
    this.roundLimit = init.roundLimit > 0 ? init.roundLimit : DEFAULT_ROUND_LIMIT;
    this.randoms = init.randomNumberList || [];
    this.randomIndex = 0;
    this.factors = {exp: init.expFactor || 1, sp: init.spFactor || 1};
    this.teams = {};
    this.teams[ATTACK] = {id: init.initTeamAttack.id, name: init.initTeamAttack.displayName || '',
        ai: !!init.initTeamAttack.useAIDecider};
    this.teams[DEFENSE] = {id: init.initTeamDefense.id, name: init.initTeamDefense.displayName || '', ai: true};
    this.roles = [];
    [[init.initTeamAttack, ATTACK], [init.initTeamDefense, DEFENSE]].forEach(function (pair) {
        (pair[0].members || []).forEach(function (member) {
            self.roles.push(rules.makeRole(member, pair[1], pair[0].id));
        });
    });
    for (i = 0; i < this.grid.blocks.length; i++) {
        if (this.grid.blocks[i].type === map.BLOCK_BARRIER) {
            this.roles.push(rules.makeBarrier(this.grid.blocks[i]));
        }
    }
    this.round = 1;
    this.phase = ATTACK;
    this.over = false;
    this.status = 0;
    this.ops = [];
    this.steps = [];
    this.damage = {};
    this.actionCount = 0;
    this.reviveCount = 0;
};

// ---- state ----

CombatManager.prototype.role = function (id) {
    for (var i = 0; i < this.roles.length; i++) {
        if (this.roles[i].id === id) {
            return this.roles[i];
        }
    }
    return null;
};

CombatManager.prototype.roleAt = function (x, y) {
    for (var i = 0; i < this.roles.length; i++) {
        var r = this.roles[i];
        if (r.hp > 0 && r.x === x && r.y === y) {
            return r;
        }
    }
    return null;
};

CombatManager.prototype.living = function (team) {
    return this.roles.filter(function (r) {
        return r.team === team && r.hp > 0;
    });
};

CombatManager.prototype.has = function (condition) {
    return this.conditions.indexOf(condition) >= 0;
};

CombatManager.prototype.roll = function () {
    var self = this;
    return function () {
        if (!self.randoms.length) {
            return 1;
        }
        return self.randoms[self.randomIndex++ % self.randoms.length];
    };
};

// Where a unit can go this turn: friends are passed through, foes and barriers are not.
CombatManager.prototype.reachOf = function (unit) {
    var self = this;
    return this.grid.reach(unit, unit.move || 0, unit.armType, function (x, y) {
        var r = self.roleAt(x, y);
        if (!r || r === unit) {
            return null;
        }
        return r.team === unit.team ? 'friend' : 'foe';
    });
};

CombatManager.prototype.canAct = function (unit) {
    return !this.over && unit && unit.team === this.phase && unit.hp > 0 && !unit.acted;
};

CombatManager.prototype.nextUnit = function () {
    var units = this.living(this.phase);
    for (var i = 0; i < units.length; i++) {
        if (!units[i].acted) {
            return units[i];
        }
    }
    return null;
};

CombatManager.prototype.hash = function () {
    var text = this.roles.map(function (r) {
        return r.id + ':' + r.hp + ':' + r.x + ':' + r.y + ':' + r.cd;
    }).join('|') + '#' + this.round + ':' + this.phase + ':' + this.randomIndex;
    var h = 5381;
    for (var i = 0; i < text.length; i++) {
        h = ((h * 33) ^ text.charCodeAt(i)) >>> 0;
    }
    return h.toString(16);
};

// ---- actions ----

CombatManager.prototype.startAction = function () {
    return {type: A_START, id: this.init.initMap.id || 0, siteId: this.init.initMap.siteId || 0,
        attackerId: this.teams[ATTACK].id, attackerName: this.teams[ATTACK].name,
        defenderId: this.teams[DEFENSE].id, defenderName: this.teams[DEFENSE].name};
};

// The ranges of each living unit (Range): the tiles it can stop on (and the friends it can pass),
// the tiles its weapon and its support skill reach from there.
CombatManager.prototype.ranges = function () {
    var self = this;
    return this.roles.filter(function (r) {
        return r.hp > 0 && r.team !== OBSTRUCT;
    }).map(function (r) {
        var reached = self.reachOf(r), seen = {}, reachable = [];
        reached.stops.forEach(function (s) {
            seen[map.key(s.x, s.y)] = true;
            reachable.push(point(s));
        });
        self.roles.forEach(function (f) {
            var k = map.key(f.x, f.y);
            if (f !== r && f.hp > 0 && f.team === r.team && reached.cost[k] !== undefined && !seen[k]) {
                seen[k] = true;
                reachable.push(point(f));
            }
        });
        var beyond = function (range) {
            return self.grid.ring(reached.stops, range).filter(function (p) {
                return !seen[map.key(p.x, p.y)];
            });
        };
        var attack = beyond(r.range1);
        return {id: r.id, teamType: r.team, reachable: reachable, attackArea: attack, dangerArea: attack,
            stuntArea: r.range2 > 0 ? beyond(r.range2) : [], reachableEx: []};
    });
};

CombatManager.prototype.executor = function () {
    var next = this.nextUnit();
    return {type: A_NEXT_EXECUTOR, executorId: next ? next.id : '', teamId: this.teams[this.phase].id,
        canWait: false, canDefense: false, currentTeam: this.phase, roleReachable: this.ranges()};
};

function zero() {
    return {dmg: 0, defPhy: 0, defMag: 0, speed: 0, move: 0};
}

// The status of every living role and barrier (CombatRoleStatusVO); the map hides the others.
CombatManager.prototype.sync = function () {
    return {type: A_SYNC, syncAll: true, roleStatus: this.roles.filter(function (r) {
        return r.hp > 0;
    }).map(function (r) {
        return {id: r.id, hp: r.hp, x: r.x, y: r.y, cd: r.cd, level: r.level || 0, exp: r.exp,
            maxHp: r.maxHp, dmg: r.dmg || 0, defPhy: r.defPhy || 0, defMag: r.defMag || 0, speed: r.speed || 0,
            rvrsIncmt: 0, rvrsDecrement: 0, buff: zero(), debuff: zero(), actionMade: r.acted};
    })};
};

function cdStatus(r) {
    return {id: r.id, hp: r.hp, cd: r.cd};
}

function skillAction(actor, taker, skillId, effect, extra) {
    var action = {type: A_SKILL, actorId: actor.id, targetId: taker.id, skillId: skillId,
        targetPosition: point(taker), apCost: 0, beatback: false, followAttack: false, isUlt: false,
        effects: [{takerId: taker.id, takerPosition: {x: taker.x, y: taker.y}, skillTaker: true, data: effect}]};
    for (var name in extra) {
        if (extra.hasOwnProperty(name)) {
            action[name] = extra[name];
        }
    }
    return action;
}

// The steps of an attack: the battle scene (none against a barrier), each strike and the CD of the
// two, then the sync.
CombatManager.prototype.fight = function (attacker, target) {
    var self = this, scene = target.team !== OBSTRUCT, actions = [];
    if (scene) {
        actions.push({type: A_SCENE_OPEN, executorId: attacker.id});
    }
    rules.exchange(attacker, target, this.roll()).forEach(function (s) {
        var effect = [{type: E_HP_DAMAGE, value: -s.damage}];
        self.damage[s.actor.id] = (self.damage[s.actor.id] || 0) + s.damage;
        if (s.killed) {
            effect.push({type: E_DIE, value: 0});
            s.taker.killBy = s.actor.id;
            rules.gainKill(s.actor, s.taker, self.factors);
        }
        actions.push(skillAction(s.actor, s.taker, s.skillId, effect,
            {isUlt: s.isUlt, beatback: s.beatback, followAttack: s.follow}));
        actions.push({type: A_SYNC_CD, syncAll: false, roleStatus: [cdStatus(s.actor), cdStatus(s.taker)]});
    });
    if (scene) {
        actions.push({type: A_SCENE_END, executorId: attacker.id});
    }
    actions.push(this.sync());
    return actions;
};

CombatManager.prototype.heal = function (healer, ally) {
    var amount = rules.healAmount(healer, ally);
    ally.hp += amount;
    return [skillAction(healer, ally, healer.stunt.id, [{type: E_HP_HEAL, value: amount}], {}), this.sync()];
};

// ---- the course of the battle ----

CombatManager.prototype.checkOver = function () {
    var attackers = this.living(ATTACK);
    if (!attackers.length) {
        return LOST;
    }
    if (this.has('AllSurvive') && attackers.length < this.roles.filter(function (r) {
        return r.team === ATTACK;
    }).length) {
        return LOST;
    }
    return this.living(DEFENSE).length ? 0 : WIN;
};

// Ends the battle: the living heroes' experience after a win, then the combat over action.
CombatManager.prototype.finish = function (status) {
    var actions = [];
    this.over = true;
    this.status = status;
    if (status === WIN && rules.getTables()) {
        this.roles.forEach(function (r) {
            if (r.team === ATTACK && r.roleType === 2 && r.hp > 0 && (r.gainExp > 0 || r.gainSp > 0)) {
                actions.push(rules.expSync(r));
            }
        });
    }
    actions.push({type: A_OVER, status: status});
    return actions;
};

CombatManager.prototype.resetActed = function () {
    this.roles.forEach(function (r) {
        r.acted = false;
    });
};

// The next phase: the defense team's, or the next round's attack phase; past the round limit the
// battle ends (won under "Survivelimit", else lost).
CombatManager.prototype.nextPhase = function () {
    this.resetActed();
    if (this.phase === ATTACK) {
        this.phase = DEFENSE;
        return [{type: A_DEFENSE_ROUND, round: this.round}, this.sync()];
    }
    if (this.round >= this.roundLimit) {
        return this.finish(this.has('Survivelimit') ? WIN : LOST);
    }
    this.round++;
    this.phase = ATTACK;
    return [{type: A_NEW_ROUND, round: this.round}, this.sync()];
};

// What follows a unit's action: the end of the battle, or of the phase when every unit has acted,
// then the next executor.
CombatManager.prototype.afterAction = function (actions) {
    var status = this.checkOver();
    if (status) {
        return actions.concat(this.finish(status));
    }
    if (!this.nextUnit()) {
        actions = actions.concat(this.nextPhase());
    }
    if (!this.over) {
        actions.push(this.executor());
    }
    return actions;
};

CombatManager.prototype.doMove = function (d) {
    var unit = this.role(d.actorId);
    if (!this.canAct(unit)) {
        return null;
    }
    var reached = this.reachOf(unit);
    var stop = reached.stops.filter(function (s) {
        return s.x === d.moveX && s.y === d.moveY;
    })[0];
    if (!stop) {
        return null;
    }
    var path = map.pathTo(reached, stop.x, stop.y);
    unit.x = stop.x;
    unit.y = stop.y;
    unit.acted = true;
    this.actionCount++;
    return this.afterAction([{type: A_MOVE, actorId: unit.id, path: path, skillId: 0}]);
};

// Where the unit attacks (or supports) the target from: the tile (x, y), which it must reach this
// turn at its weapon's (support skill's) range from the target; for (-1, -1) the cheapest such tile,
// its own first. Returns {stand, path, support} or null.
CombatManager.prototype.planAttack = function (unit, target, x, y) {
    if (!unit || !target || target === unit || target.hp <= 0) {
        return null;
    }
    var support = target.team === unit.team;
    var range = support ? (unit.stunt ? unit.range2 : 0) : unit.range1;
    if (range <= 0) {
        return null;
    }
    var reached = this.reachOf(unit), stand = null;
    reached.stops.forEach(function (s) {
        var fits = map.distance(s, target) === range && (x < 0 || (s.x === x && s.y === y));
        if (fits && (!stand || s.cost < stand.cost)) {
            stand = s;
        }
    });
    return stand ? {stand: stand, path: map.pathTo(reached, stand.x, stand.y), support: support} : null;
};

CombatManager.prototype.doAttack = function (d) {
    var unit = this.role(d.actorId);
    var target = this.roleAt(d.targetX, d.targetY);
    var plan = this.canAct(unit) ? this.planAttack(unit, target, d.moveX, d.moveY) : null;
    if (!plan) {
        return null;
    }
    unit.x = plan.stand.x;
    unit.y = plan.stand.y;
    unit.acted = true;
    this.actionCount++;
    var actions = [{type: A_MOVE, actorId: unit.id, path: plan.path, skillId: 0}];
    return this.afterAction(actions.concat(plan.support ? this.heal(unit, target) : this.fight(unit, target)));
};

CombatManager.prototype.doEndRound = function () {
    if (this.over || this.teams[this.phase].ai) {
        return null;
    }
    this.living(this.phase).forEach(function (r) {
        r.acted = true;
    });
    return this.afterAction([]);
};

// New places for the attack team before any unit has acted: [{id, x, y}], each an empty tile it
// may stop on, no two the same.
CombatManager.prototype.doSwap = function (places) {
    var self = this, taken = {};
    if (this.over || this.round !== 1 || this.phase !== ATTACK || this.actionCount > 0 || !places) {
        return null;
    }
    var valid = places.every(function (p) {
        var r = self.role(p.id), k = map.key(p.x, p.y), there = self.roleAt(p.x, p.y);
        var ok = r && r.team === ATTACK && r.hp > 0 && !taken[k] && self.grid.canStop(p.x, p.y, r.armType) &&
            (!there || there.team === ATTACK);
        taken[k] = true;
        return ok;
    });
    if (!valid) {
        return null;
    }
    places.forEach(function (p) {
        var r = self.role(p.id);
        r.x = p.x;
        r.y = p.y;
    });
    return [this.sync(), this.executor()];
};

// Brings the dead units of the attack team back with full HP (on their tile, else the nearest free
// one) and gives the team a fresh phase; not under "Nonitem".
CombatManager.prototype.doRevive = function () {
    var self = this;
    var dead = this.roles.filter(function (r) {
        return r.team === ATTACK && r.hp <= 0;
    });
    if (this.over || this.phase !== ATTACK || this.has('Nonitem') || !dead.length) {
        return null;
    }
    var actions = dead.map(function (r) {
        var spot = self.freeTileNear(r);
        r.x = spot.x;
        r.y = spot.y;
        r.hp = r.maxHp;
        r.cd = r.ult ? r.ult.cd : 0;
        r.killBy = '';
        return {type: A_RESURRECTION, role: {id: r.id, teamType: r.team, roleType: r.roleType,
            prototypeId: r.prototypeId, level: r.level, hp: r.hp, maxHp: r.maxHp, cd: r.cd, armType: r.armType,
            attackType: r.attackType, color: r.color, teamIndex: r.teamIndex, dmg: r.dmg, defPhy: r.defPhy,
            defMag: r.defMag, speed: r.speed, move: r.move, backToBack: !!r.backToBack, x: r.x, y: r.y}};
    });
    this.reviveCount++;
    this.living(ATTACK).forEach(function (r) {
        r.acted = false;
    });
    return actions.concat([{type: A_NEW_ROUND, round: this.round}, this.sync(), this.executor()]);
};

CombatManager.prototype.freeTileNear = function (unit) {
    var best = null;
    for (var y = 0; y < this.grid.height; y++) {
        for (var x = 0; x < this.grid.width; x++) {
            var p = {x: x, y: y};
            if (!this.roleAt(x, y) && this.grid.canStop(x, y, unit.armType) &&
                (!best || map.distance(p, unit) < map.distance(best, unit))) {
                best = p;
            }
        }
    }
    return best || {x: unit.x, y: unit.y};
};

// Carries out a user operation ({sn, decision}); returns its actions, or null when it is refused.
// Operations carried out are kept for the report unless record is false (the AI team's own).
CombatManager.prototype.execute = function (op, record) {
    var d = (op && op.decision) || {}, actions = null;
    if (this.over) {
        return null;
    }
    if (d.action === D_MOVE) {
        actions = this.doMove(d);
    } else if (d.action === D_ATTACK) {
        actions = this.doAttack(d);
    } else if (d.action === D_TERMINATE) {
        actions = this.finish(LOST);
    } else if (d.action === D_END_ROUND) {
        actions = this.doEndRound();
    } else if (d.action === D_SWAP) {
        actions = this.doSwap(map.parse(d.spaces));
    } else if (d.action === D_RESURRECTION) {
        actions = this.doRevive();
    }
    if (actions && record !== false) {
        this.ops.push(JSON.stringify(op));
    }
    return actions;
};

CombatManager.prototype.operation = function (decision) {
    var d = {action: decision.action, moveX: -1, moveY: -1, targetX: -1, targetY: -1, useUlt: false,
        reserveId: null, actorId: null, spaces: null};
    for (var name in decision) {
        if (decision.hasOwnProperty(name)) {
            d[name] = decision[name];
        }
    }
    return {sn: this.actionCount, decision: d};
};

// One AI action of the unit whose turn it is: an attack or a move chosen by rules.decide.
CombatManager.prototype.aiAct = function (record) {
    var unit = this.nextUnit();
    if (!unit) {
        return this.afterAction([]);
    }
    var foes = this.roles.filter(function (r) {
        return r.hp > 0 && r.team !== unit.team && r.team !== OBSTRUCT;
    });
    var choice = rules.decide(this.grid, unit, foes, this.reachOf(unit));
    var op = this.operation(choice.target ?
        {action: D_ATTACK, actorId: unit.id, moveX: choice.stand.x, moveY: choice.stand.y,
            targetX: choice.target.x, targetY: choice.target.y} :
        {action: D_MOVE, actorId: unit.id, moveX: choice.stand.x, moveY: choice.stand.y});
    return this.execute(op, record);
};

CombatManager.prototype.step = function (actions) {
    var step = {actions: actions, randomIndex: this.randomIndex, statusHash: this.hash()};
    this.steps.push({actions: actions.map(function (a) {
        return a.type === A_NEXT_EXECUTOR ? {type: a.type, executorId: a.executorId, teamId: a.teamId} : a;
    }), randomIndex: step.randomIndex, statusHash: step.statusHash});
    return JSON.stringify(step);
};

// ---- the calls of CombatBridge ----

// The start: CombatStepVO JSON with the combat start, round 1 and the first executor.
CombatManager.prototype.initCombatJson = function (attacker, defender, initMap, randoms, roundLimit, model) {
    this.setup({initTeamAttack: map.parse(attacker), initTeamDefense: map.parse(defender),
        initMap: map.parse(initMap), randomNumberList: map.parse(randoms), roundLimit: roundLimit, model: model});
    return this.step([this.startAction(), {type: A_NEW_ROUND, round: 1}, this.sync(), this.executor()]);
};

// The next step when nobody waits for the player: an AI unit's action (the defense team, or the
// attack team in auto mode); else the current executor again. "" once the battle is over.
CombatManager.prototype.nextStepJson = function (isAuto) {
    if (!this.init || this.over) {
        return '';
    }
    var team = this.teams[this.phase];
    if (!team.ai && !isAuto) {
        return this.step([this.executor()]);
    }
    return this.step(this.aiAct(!team.ai) || [this.executor()]);
};

// The path (Vector5 list, the start left out) the unit walks to (x, y) this turn; "" if it cannot.
CombatManager.prototype.getMovingPathJson = function (id, x, y) {
    var unit = this.role(id);
    if (!unit || unit.hp <= 0) {
        return '';
    }
    var reached = this.reachOf(unit);
    var canStop = reached.stops.some(function (s) {
        return s.x === x && s.y === y;
    });
    return canStop ? JSON.stringify(map.pathTo(reached, x, y)) : '';
};

CombatManager.prototype.createMoveOperationJson = function (id, x, y) {
    return this.role(id) ? JSON.stringify(this.operation({action: D_MOVE, actorId: id, moveX: x, moveY: y})) : '';
};

// (x, y) is the tile the unit attacks from, (-1, -1) for where it stands (or the nearest fit).
CombatManager.prototype.createAttackOperationJson = function (id, x, y, targetX, targetY) {
    return JSON.stringify(this.operation({action: D_ATTACK, actorId: id, moveX: x, moveY: y,
        targetX: targetX, targetY: targetY}));
};

CombatManager.prototype.createSurrenderOperationJson = function () {
    return JSON.stringify(this.operation({action: D_TERMINATE}));
};

// Carries out a UserOperation; a refused one changes nothing and gives the current executor again.
CombatManager.prototype.executeUserOperationJson = function (json) {
    if (!this.init || this.over) {
        return '';
    }
    var op = null;
    try {
        op = map.parse(json);
    } catch (e) {
        op = null;
    }
    return this.step(this.execute(op) || [this.executor()]);
};

function copyRole(r) {
    var c = {};
    for (var name in r) {
        if (r.hasOwnProperty(name)) {
            c[name] = r[name];
        }
    }
    return c;
}

function attackResult(r, hp, strikes) {
    var own = strikes.filter(function (s) {
        return s.actor.id === r.id;
    });
    var ult = own.filter(function (s) {
        return s.isUlt;
    })[0];
    var shown = own.length ? String(own[0].damage) + (own.length > 1 ? 'x' + own.length : '') : '0';
    return {id: r.id, teamType: r.team, hp: hp, cd: r.cd, attackCount: own.length, attackUp: 0,
        attackEffect: 0, showDmg: shown, ultDmg: ult ? ult.damage : 0, ultSkillId: r.ult ? r.ult.id : 0,
        ultReachable: []};
}

// The forecast of an attack (AttackResultVO) from (x, y), (-1, -1) as in createAttackOperationJson,
// on the target at (targetX, targetY); nothing changes.
CombatManager.prototype.testAttackJson = function (id, x, y, targetX, targetY) {
    var unit = this.role(id), target = this.roleAt(targetX, targetY);
    var plan = this.canAct(unit) ? this.planAttack(unit, target, x, y) : null;
    var result = {isAttack: !!plan, skillId: 0, path: [], originTile: unit ? point(unit) : point({x: -1, y: -1}),
        endTile: point(plan ? plan.stand : {x: -1, y: -1})};
    if (!plan) {
        result.executor = unit ? attackResult(unit, unit.hp, []) : null;
        result.target = target ? attackResult(target, target.hp, []) : null;
        return JSON.stringify(result);
    }
    var a = copyRole(unit), t = copyRole(target), index = this.randomIndex, strikes = [];
    a.x = plan.stand.x;
    a.y = plan.stand.y;
    if (plan.support) {
        t.hp += rules.healAmount(a, t);
        result.skillId = unit.stunt.id;
    } else {
        strikes = rules.exchange(a, t, this.roll());
        result.skillId = strikes[0].skillId;
    }
    this.randomIndex = index;
    result.path = plan.path;
    result.executor = attackResult(a, a.hp, strikes);
    result.target = attackResult(t, t.hp, strikes);
    return JSON.stringify(result);
};

// Swaps of the attack team's places before the battle ([RolePositionVO] JSON).
CombatManager.prototype.doSwapSpacesJson = function (json) {
    var op = this.operation({action: D_SWAP, spaces: typeof json === 'string' ? json : JSON.stringify(json)});
    return this.step(this.execute(op) || [this.sync(), this.executor()]);
};

// The player ends the attack phase: the units that have not acted stay where they are.
CombatManager.prototype.endRoundJson = function () {
    if (this.over) {
        return JSON.stringify({actions: [{type: A_OVER, status: this.status}]});
    }
    return this.step(this.execute(this.operation({action: D_END_ROUND})) || [this.executor()]);
};

CombatManager.prototype.doResurrectionJson = function () {
    if (this.over) {
        return JSON.stringify({actions: [{type: A_OVER, status: this.status}]});
    }
    return this.step(this.execute(this.operation({action: D_RESURRECTION})) || [this.sync(), this.executor()]);
};

function finals(roles, team) {
    return roles.filter(function (r) {
        return r.team === team;
    }).map(function (r) {
        var living = r.hp > 0 ? 1 : 0;
        return {id: r.id, prototypeId: r.prototypeId, hp: r.hp, cd: r.cd, exp: r.exp + living * r.gainExp,
            sp: r.sp + living * Math.floor(r.gainSp), killBy: r.killBy};
    });
}

// The CombatReport the server receives (CombatBridge passes true, false, false): the init data is
// always in, the step list only when withSteps.
CombatManager.prototype.getCombatReportJson = function (withInitData, withSteps) {
    if (!this.init) {
        return '';
    }
    return JSON.stringify({logicVersion: LOGIC_VERSION, reviveCount: this.reviveCount,
        combatStatus: {over: this.over, status: this.status, roundUsed: this.round,
            attackTeam: finals(this.roles, ATTACK), defenseTeam: finals(this.roles, DEFENSE)},
        userOperations: this.ops.slice(), combatInitData: JSON.stringify(this.init),
        combatStepList: JSON.stringify(withSteps ? this.steps : []), damageReport: this.damage});
};

// Replays a stored battle: the init data (CombatInitData JSON) and the user operations (a list of
// UserOperation, objects or JSON texts); the AI team acts in between as it did, up to each
// operation's sn (the count of unit actions before it). Returns the report.
CombatManager.prototype.deduceCombatJson = function (initData, operations) {
    var self = this;
    this.setup(map.parse(initData));
    (map.parse(operations) || []).forEach(function (op) {
        op = map.parse(op);
        while (!self.over && self.teams[self.phase].ai && self.actionCount < (op.sn || 0)) {
            self.aiAct(false);
        }
        self.execute(op);
    });
    return this.getCombatReportJson(true, false);
};

// The step that puts the map in the state of the battle: [combat start], the round, the sync and
// the executor (or the combat over).
CombatManager.prototype.getReinitStepJson = function (needCombatStart) {
    if (!this.init) {
        return '';
    }
    var actions = needCombatStart ? [this.startAction()] : [];
    if (this.over) {
        return this.step(actions.concat([this.sync(), {type: A_OVER, status: this.status}]));
    }
    actions.push({type: this.phase === ATTACK ? A_NEW_ROUND : A_DEFENSE_ROUND, round: this.round});
    return this.step(actions.concat([this.sync(), this.executor()]));
};

// ---- CombatUtil ----

var CombatUtil = {
    // The four tables of CombatBridge.InitJsCsvData, as JSON: hero_exp_require by level,
    // role_attribute_grow by "character-growPoint-star", hero_level_exp by level, role_character.
    setCsv: function (heroExpRequires, attributeGrow, heroLevelExp, roleCharacters) {
        rules.setTables({heroExpRequires: map.parse(heroExpRequires) || {}, attributeGrow: map.parse(attributeGrow) || {},
            heroLevelExp: map.parse(heroLevelExp) || {}, roleCharacters: map.parse(roleCharacters) || {}});
        return true;
    },
    // A FigureRoleVO (JSON) with its stats at its level and with its passive skills.
    getRoleAttributeGrow: function (json) {
        var figure = map.parse(json);
        var s = rules.stats(figure, figure.skills || []);
        figure.hp = s.hp;
        figure.dmg = figure.atk = s.dmg;
        figure.speed = figure.spd = s.speed;
        figure.defPhy = figure.def = s.defPhy;
        figure.defMag = figure.res = s.defMag;
        return JSON.stringify(figure);
    }
};

global.CombatManager = CombatManager;
global.CombatUtil = CombatUtil;
exports.CombatManager = CombatManager;
exports.CombatUtil = CombatUtil;
